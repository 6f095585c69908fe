using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// Everything a saved game holds: the countries with their leaders and armies, the districts,
/// who is at war with whom, the turn, and the records of events, AI context and mods.
/// </summary>
public class GameSession
{
    /// <summary>
    /// Something that happened in this game, told to the AI as context.
    /// </summary>
    public class GameSessionContext
    {
        public string summary;
        public int turnNumber;
    }

    public string SessionId { get; set; }
    public string SessionName { get; set; }
    public List<ActiveModReference> ActiveMods { get; set; } = new List<ActiveModReference>();
    public List<ModCharacterAppearanceState> ModCharacterAppearanceStates { get; set; } = new List<ModCharacterAppearanceState>();

    /// <summary>
    /// Indexed by CountryId, which equals (int)E_Country.
    /// </summary>
    public List<Country> Countries = new List<Country>();
    /// <summary>
    /// The index in Countries of the country whose turn it is.
    /// </summary>
    public int CurrentCountry;
    public int CurrentMove = 1;
    public int ConqueredEnemyDistricts { get; set; }
    /// <summary>
    /// -1 until the first random AI event has been scheduled.
    /// </summary>
    public int expectedEventRequestTurn = -1;

    public List<DistrictInfo> Districts = new List<DistrictInfo>();
    public List<Relationship> Relationships = new List<Relationship>();
    public GameRules GameRules = new GameRules();
    public List<GameSessionContext> GameSessionContexts = new List<GameSessionContext>();
    public HashSet<string> GameSessionSpecificCodeRedeemptions = new HashSet<string>();
    public ErasEventDatas erasEventDatas = new ErasEventDatas();

    [JsonIgnore]
    public Country GetCurrentCountry => Countries[CurrentCountry];

    [JsonIgnore]
    public IEnumerable<DistrictInfo> DistrictsInfos => Districts;

    public Country GetSingleplayerPlayerCountry()
    {
        return Countries.Find(country => country.Leader != null && country.Leader.IsPlayer);
    }

    public Country GetCountry(E_Country countryType)
    {
        return Countries.Find(country => country.CountryType == countryType);
    }

    public DistrictInfo FindDistrictById(int id)
    {
        return Districts.Find(district => district.RegionId == id);
    }

    /// <summary>
    /// The living character of that definition in any country's army, or null.
    /// </summary>
    public Unit GetCharacter(GameId? definitionId)
    {
        if (!definitionId.HasValue) return null;
        foreach (Country country in Countries)
        {
            Unit unit = country.Army.FindSpecificCharacter(definitionId.Value);
            if (unit != null) return unit;
        }
        return null;
    }

    /// <summary>
    /// The relationship of the two countries in either order; a country is at peace with itself.
    /// </summary>
    public Relationship FindRelationship(int firstCountryId, int secondCountryId)
    {
        if (firstCountryId == secondCountryId) return new Relationship(firstCountryId, secondCountryId, false);
        return Relationships.Find(item =>
            (item.FirstCountryId == firstCountryId && item.SecondCountryId == secondCountryId)
            || (item.FirstCountryId == secondCountryId && item.SecondCountryId == firstCountryId));
    }

    /// <summary>
    /// A new list of the country's relationships; changing the list leaves the session as it is.
    /// </summary>
    public List<Relationship> FindCountryRelationships(int countryId)
    {
        return Relationships.FindAll(item => item.Concerns(countryId));
    }
}
