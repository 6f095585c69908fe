using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Localization;

/// <summary>
/// Runs a game on the map (the scene object "GameManager"): creates the world for a new game or
/// restores a saved one, passes the turn from country to country with each country's district
/// upkeep, lets the AI leaders play, starts the battles over districts, and saves.
/// </summary>
public class GameManager : MonoBehaviour
{
    public static GameManager Instance { get; private set; }
    /// <summary>
    /// Every district of the map, in the order of the map's children.
    /// </summary>
    public static List<District> districts = new List<District>();

    public GameSession gameSession;

    public UnityEvent mainInfoChanged = new UnityEvent();
    /// <summary>
    /// Raised with the move number when the player's turn begins.
    /// </summary>
    public UnityEvent<int> newTurn = new UnityEvent<int>();
    public UnityEvent<string> playerLeaderNameChanged = new UnityEvent<string>();
    public UnityEvent onGameLoaded = new UnityEvent();

    [Header("Scene")]
    [SerializeField] private GameObject worldMap;
    [SerializeField] private BattleManager battleManager;
    [SerializeField] private CameraController cameraController;
    /// <summary>
    /// The leaders' scene objects, indexed by country id.
    /// </summary>
    [SerializeField] private List<LeaderMonoBehaviour> leaderMonoBehaviours = new List<LeaderMonoBehaviour>();
    [SerializeField] private LeaderMonoBehaviour youngAdultUniterMonoBehaviour;
    [SerializeField] private LeaderDialoguesContainer leaderDialoguesContainer;
    [SerializeField] private IngameEventsManager ingameEventsManager;
    [SerializeField] private LimitedTimeBonusesManager limitedTimeBonusesManager;
    [SerializeField] private NewGameStartedSetUp newGameStartedSetUp;
    [SerializeField] private RenderTextureScreenshot screenshotMaker;
    [SerializeField] private ArtifactSearchCompletedWindow artifactSearchCompletedWindowPrefab;
    [SerializeField] private ItemDiscoveryToast itemDiscoveryToast;
    [SerializeField] private StandartWindow inventoryWindow;
    [SerializeField] private InventoryWindowUI inventoryWindowUI;
    [SerializeField] private InventoryUI characterInventoryUI;
    [SerializeField] private InventoryUI countryInventoryUI;
    public DistrictUI districtUI;

    [Header("New game")]
    [SerializeField] private int startingGold = 30;
    [SerializeField] private int startingGoldLimit = 100;
    /// <summary>
    /// The first district of each country, indexed by country id; empty spreads the countries over the map.
    /// </summary>
    [SerializeField] private List<int> capitalDistrictIds = new List<int>();
    [SerializeField] private List<RegionTagSpawnRuleDefinition> regionTagSpawnRules = new List<RegionTagSpawnRuleDefinition>();
    [SerializeField] private int minTagsPerRegion = 0;
    [SerializeField] private int maxTagsPerRegion = 2;
    [SerializeField] private List<ItemSpawnRuleDefinition> itemSpawnRules = new List<ItemSpawnRuleDefinition>();
    [SerializeField] private int minItemsPerRegion = 0;
    [SerializeField] private int maxItemsPerRegion = 2;
    [SerializeField] private int maxArtifactsPerRegion = 1;

    [Header("Settings")]
    [SerializeField] private int teenUniterSacredLandWarningIntervalTurns = 3;
    [SerializeField] private float artifactSearchRequiredDefault = RegionAssignmentRuntimeSettings.DefaultArtifactSearchRequired;
    [SerializeField] private int artifactSearchGoldCostPerTurn = 2;
    [SerializeField] private float hospitalDefenceHealPerTurn = 1;
    [SerializeField] private int governorAssignmentTurnsDelay = 1;
    [SerializeField] private int searcherAssignmentTurnsDelay = 1;
    [SerializeField] private int hospitalAssignmentTurnsDelay = 0;

    private bool isInBattleMode;

    public CameraController CameraController => cameraController;
    public BattleManager BattleManager => battleManager;
    public bool IsInBattleMode { get => isInBattleMode; set => isInBattleMode = value; }

    public int TeenUniterSacredLandWarningIntervalTurns => teenUniterSacredLandWarningIntervalTurns;
    public float ArtifactSearchRequiredDefault => artifactSearchRequiredDefault;
    public int ArtifactSearchGoldCostPerTurn => artifactSearchGoldCostPerTurn;
    public float HospitalDefenceHealPerTurn => hospitalDefenceHealPerTurn;

    public RegionAssignmentRuntimeSettings RegionAssignmentSettings => new RegionAssignmentRuntimeSettings(
        governorAssignmentTurnsDelay, searcherAssignmentTurnsDelay, hospitalAssignmentTurnsDelay,
        artifactSearchRequiredDefault, artifactSearchGoldCostPerTurn, hospitalDefenceHealPerTurn);

    public int GetAssignmentTurnsDelay(CharacterRegionAssignment assignment)
    {
        return RegionAssignmentSettings.GetAssignmentTurnsDelay(assignment);
    }

    private void Awake()
    {
        Instance = this;
        District.gameManager = this;
        LeaderMonoBehaviour.GameManager = this;
    }

    private void Start()
    {
        if (MainMenuManager.currentProfile == null)
        {
            MainMenuManager.LoadProfiles();
        }

        if (MainMenuManager.sessionToLoad != null)
        {
            GameSession session = MainMenuManager.sessionToLoad;
            MainMenuManager.sessionToLoad = null;
            LoadGame(session);
        }
        else
        {
            StartNewGame();
        }
    }

    /// <summary>
    /// A save still being written when the game closes is finished first, so it stays loadable.
    /// </summary>
    private void OnApplicationQuit()
    {
        SaveArchiveStorage.FlushPendingSaves();
    }

    private void CollectDistricts()
    {
        districts = worldMap != null
            ? worldMap.GetComponentsInChildren<District>(true).ToList()
            : FindObjectsByType<District>(FindObjectsInactive.Include, FindObjectsSortMode.None).OrderBy(item => item.id).ToList();
    }

    #region New game and loading
    /// <summary>
    /// Creates the session of a new game: the districts with their bonuses, tags, items and
    /// artifacts, the four countries with their leaders, capitals and starting gold, all at peace;
    /// then the selected mods and the new-game setup window.
    /// </summary>
    public void StartNewGame()
    {
        CollectDistricts();
        GameSession session = new GameSession();
        session.SessionName = "Game " + System.DateTime.Now.ToString("yyyy-MM-dd HH:mm");

        foreach (District district in districts)
        {
            DistrictInfo info = new DistrictInfo(district);
            info.districtFunc = district;
            district.districtInfo = info;
            session.Districts.Add(info);
        }

        E_Country[] countryTypes = { E_Country.ShadowLands, E_Country.TheUnifiedKingdom, E_Country.TheWarTribe, E_Country.Expedition };
        foreach (E_Country countryType in countryTypes.OrderBy(item => (int)item))
        {
            Leader leader = CreateStartingLeader(countryType);
            Country country = new Country(countryType, GetCountryName(countryType), leader);
            country.Resources[E_Resource.Gold].Limit = startingGoldLimit;
            country.Resources[E_Resource.Gold] += startingGold;
            Unit leaderUnit = ResourcesManager.Instance != null ? ResourcesManager.Instance.CreateUnit(leader.LeaderUnitType) : null;
            if (leaderUnit != null)
            {
                leaderUnit.CurrentCountry = countryType;
                country.Army.Units.Add(leaderUnit);
            }
            session.Countries.Add(country);
        }
        for (int i = 0; i < session.Countries.Count; i++)
        {
            for (int j = i + 1; j < session.Countries.Count; j++)
            {
                session.Relationships.Add(new Relationship(session.Countries[i].CountryId, session.Countries[j].CountryId, false));
            }
        }

        gameSession = session;
        BindLeaders();
        GiveCapitals();

        if (ResourcesManager.Instance != null)
        {
            RegionTagDistributor.Distribute(districts, ResourcesManager.Instance.RegionTagInfos.Select(item => item.Id).ToList(), regionTagSpawnRules, minTagsPerRegion, maxTagsPerRegion);
            ItemRegionDistributor.DistributeItems(districts, ResourcesManager.Instance.ItemInfos.Select(item => item.Id).ToList(), itemSpawnRules, minItemsPerRegion, maxItemsPerRegion);
            ItemRegionDistributor.DistributeArtifacts(districts, ResourcesManager.Instance.ArtifactsInfos.Select(item => item.Id).ToList(), itemSpawnRules, maxArtifactsPerRegion);
        }

        ModManager.AttachSelectedModsToNewSession(session);
        ModManager.RegisterActiveModsForSession(session);
        ModManager.ApplyNewSessionModAppearances(session);

        session.CurrentCountry = session.Countries.IndexOf(session.GetSingleplayerPlayerCountry());
        FinishLoading();
        if (newGameStartedSetUp != null)
        {
            newGameStartedSetUp.Begin();
        }
        BeginCountryTurn();
    }

    private Leader CreateStartingLeader(E_Country countryType)
    {
        LeaderMonoBehaviour leaderMonoBehaviour = GetLeaderMonoBehaviour((int)countryType);
        switch (countryType)
        {
            case E_Country.ShadowLands: return new ThePlayer(leaderMonoBehaviour);
            case E_Country.TheUnifiedKingdom: return new TheUniterTeen(leaderMonoBehaviour);
            case E_Country.TheWarTribe: return new TheConqueror(leaderMonoBehaviour);
            default: return new Leader(leaderMonoBehaviour, E_Leader.TheCollector);
        }
    }

    private static string GetCountryName(E_Country countryType)
    {
        LocalizedString localizedName = ResourcesManager.Instance != null ? ResourcesManager.Instance.GetCountryInfo(countryType).localizedString : null;
        string name = localizedName != null && !localizedName.IsEmpty ? localizedName.GetLocalizedString() : null;
        return string.IsNullOrEmpty(name) ? countryType.ToString() : name;
    }

    /// <summary>
    /// Each country gets its capital and the free districts around it; a Uniter holds his starting
    /// districts sacred.
    /// </summary>
    private void GiveCapitals()
    {
        if (districts.Count == 0) return;
        List<Country> countries = gameSession.Countries;
        for (int i = 0; i < countries.Count; i++)
        {
            District capital = i < capitalDistrictIds.Count
                ? districts.Find(item => item.id == capitalDistrictIds[i])
                : districts[i * districts.Count / countries.Count];
            if (capital == null || capital.districtInfo.holder != null) continue;
            countries[i].AddNewDistrict(capital);
            foreach (District neighbour in capital.nearbyDistricts)
            {
                if (neighbour != null && neighbour.districtInfo != null && neighbour.districtInfo.holder == null)
                {
                    countries[i].AddNewDistrict(neighbour);
                }
            }
            if (countries[i].Leader is TheUniter uniter)
            {
                uniter.SacredDistricts = new List<int>(countries[i].DistrictsIds);
            }
        }
    }

    /// <summary>
    /// Continues a saved game: links the saved districts to the map and the leaders to their scene
    /// objects, and loads the session's mods.
    /// </summary>
    public void LoadGame(GameSession session)
    {
        CollectDistricts();
        gameSession = session;
        ModManager.RegisterActiveModsForSession(session);

        foreach (District district in districts)
        {
            DistrictInfo info = session.FindDistrictById(district.id);
            if (info == null)
            {
                info = new DistrictInfo(district);
                session.Districts.Add(info);
            }
            info.districtFunc = district;
            district.districtInfo = info;
        }
        foreach (Country country in session.Countries)
        {
            foreach (int id in country.DistrictsIds)
            {
                DistrictInfo info = session.FindDistrictById(id);
                if (info != null) info.holder = country;
            }
        }
        BindLeaders();
        Country uniterCountry = session.GetCountry(E_Country.TheUnifiedKingdom);
        if (uniterCountry != null && uniterCountry.Leader is TheUniter && !(uniterCountry.Leader is TheUniterTeen))
        {
            ReplaceUniterWithYoungAdultLeaderMonoBehaviour(uniterCountry);
        }
        FinishLoading();
        if (!gameSession.GetCurrentCountry.Leader.IsPlayer)
        {
            BeginCountryTurn();
        }
    }

    private void BindLeaders()
    {
        foreach (Country country in gameSession.Countries)
        {
            LeaderMonoBehaviour leaderMonoBehaviour = GetLeaderMonoBehaviour(country.CountryId);
            country.Leader.LeaderMB = leaderMonoBehaviour;
            if (leaderMonoBehaviour != null) leaderMonoBehaviour.leader = country.Leader;
        }
    }

    private LeaderMonoBehaviour GetLeaderMonoBehaviour(int countryId)
    {
        return countryId >= 0 && countryId < leaderMonoBehaviours.Count ? leaderMonoBehaviours[countryId] : null;
    }

    private void FinishLoading()
    {
        foreach (District district in districts)
        {
            district.UpdateColor(true);
        }
        if (ingameEventsManager != null) ingameEventsManager.Initialize();
        if (limitedTimeBonusesManager != null) limitedTimeBonusesManager.Initialize();
        RefreshLeaderDialogueButtons();
        onGameLoaded.Invoke();
        UpdateStats();
    }
    #endregion

    #region Turns
    /// <summary>
    /// UI button, and the end of every AI turn: the turn passes to the next country that still holds
    /// a district; after the last country the next move begins.
    /// </summary>
    public void EndTurn()
    {
        if (isInBattleMode) return;
        Country player = gameSession.GetSingleplayerPlayerCountry();
        if (player != null && player.DistrictsIds.Count == 0)
        {
            Debug.LogWarning("The player has no district left: the game is over.");
            return;
        }

        do
        {
            gameSession.CurrentCountry++;
            if (gameSession.CurrentCountry >= gameSession.Countries.Count)
            {
                gameSession.CurrentCountry = 0;
                gameSession.CurrentMove++;
            }
        }
        while (gameSession.GetCurrentCountry.DistrictsIds.Count == 0 && !gameSession.GetCurrentCountry.Leader.IsPlayer);

        BeginCountryTurn();
    }

    /// <summary>
    /// The current country's upkeep (districts, items), then its leader: the player gets the new
    /// turn and a save, an AI leader plays.
    /// </summary>
    private void BeginCountryTurn()
    {
        Country country = gameSession.GetCurrentCountry;
        foreach (DistrictInfo region in country.Regions)
        {
            region.Maintenance();
        }
        ApplyItemTurnBonuses(country);

        if (country.Leader.IsPlayer)
        {
            ModManager.CheckPendingRandomRegionAppearances(gameSession);
            UpdateStats();
            newTurn.Invoke(gameSession.CurrentMove);
            mainInfoChanged.Invoke();
            Save();
        }
        else
        {
            country.Leader.MakeTurn();
        }
    }

    private static void ApplyItemTurnBonuses(Country country)
    {
        if (ResourcesManager.Instance == null) return;
        foreach (InventoryEntry entry in country.Inventory.Entries)
        {
            if (ResourcesManager.Instance.TryGetItemDefinition(entry.ItemId, out ItemDefinition definition)) definition.ApplyTurnBonuses(country);
        }
        foreach (Unit unit in country.Army.Units)
        {
            foreach (InventoryEntry entry in unit.Inventory.Entries)
            {
                if (ResourcesManager.Instance.TryGetItemDefinition(entry.ItemId, out ItemDefinition definition)) definition.ApplyTurnBonuses(unit);
            }
        }
    }

    /// <summary>
    /// A district on the map was clicked. On the player's turn a district next to the player's
    /// land that is free or held by an enemy is attacked; otherwise the open district window is told.
    /// </summary>
    public void DistrictPressed(District district)
    {
        if (isInBattleMode || gameSession == null) return;
        Country player = gameSession.GetSingleplayerPlayerCountry();
        if (gameSession.GetCurrentCountry == player && CanAttack(player, district))
        {
            Attack(player, district);
            return;
        }
        if (districtUI != null && district.districtInfo.holder == player)
        {
            districtUI.Open(district);
        }
    }

    public bool CanAttack(Country attacker, District district)
    {
        Country holder = district.districtInfo.holder;
        if (holder == attacker || !district.CheckForBeingNearCountry(attacker)) return false;
        return holder == null || gameSession.FindRelationship(attacker.CountryId, holder.CountryId).AtWar;
    }

    /// <summary>
    /// A free district is taken at once; a held one is fought over.
    /// </summary>
    public void Attack(Country attacker, District district)
    {
        Country holder = district.districtInfo.holder;
        if (holder == null)
        {
            attacker.AddNewDistrict(district);
            district.HighlightDistrict(2);
            UpdateStats();
            mainInfoChanged.Invoke();
            attacker.Leader.BattleEnded();
            return;
        }
        battleManager.InitializeAndStart(attacker, holder, district.districtInfo);
    }

    public void DeclareWar(Country first, Country second)
    {
        gameSession.FindRelationship(first.CountryId, second.CountryId).AtWar = true;
        Country other = first.Leader.IsPlayer ? second : first;
        if (other.Leader.LeaderMB != null) other.Leader.LeaderMB.ShowWar();
        if (second.Leader.IsPlayer && other.Leader.LeaderMB != null && other.Leader.LeaderMB.lines != null)
        {
            other.Leader.LeaderMB.OpenDialogUI(other.Leader.LeaderMB.lines.WarDeclarationFromThisLine, true);
        }
        mainInfoChanged.Invoke();
    }

    public void MakePeace(Country first, Country second)
    {
        gameSession.FindRelationship(first.CountryId, second.CountryId).AtWar = false;
        mainInfoChanged.Invoke();
    }
    #endregion

    /// <summary>
    /// The results of a region's assignments at its upkeep: the player sees a finished search and the
    /// items found, and the inventory's red dot lights up for them.
    /// </summary>
    public void HandleRegionAssignmentTurnResult(RegionAssignmentTurnResult result)
    {
        if (result == null || result.SearchCompletedRegion == null) return;
        Country holder = result.SearchCompletedRegion.holder;
        if (holder == null || !holder.Leader.IsPlayer || ResourcesManager.Instance == null) return;

        if (result.DiscoveredItemIds.Count > 0 && RedDotsManager.Instance != null) RedDotsManager.Instance.SetInventoryDot(holder.Leader);
        if (itemDiscoveryToast != null)
        {
            foreach (GameId itemId in result.DiscoveredItemIds)
            {
                if (ResourcesManager.Instance.TryGetItemDefinition(itemId, out ItemDefinition item)) itemDiscoveryToast.Show(item);
            }
        }
        if (result.SearchCompleted && artifactSearchCompletedWindowPrefab != null)
        {
            ItemDefinition artifact = null;
            if (result.DiscoveredArtifactId.HasValue) ResourcesManager.Instance.TryGetItemDefinition(result.DiscoveredArtifactId.Value, out artifact);
            Instantiate(artifactSearchCompletedWindowPrefab).Initialize(artifact, result.SearchCompletedBy, result.SearchCompletedRegion);
        }
    }

    /// <summary>
    /// Refreshes what shows the countries' numbers: the leader portraits, the district colours, the
    /// resource counters and the red dots.
    /// </summary>
    public void UpdateStats()
    {
        if (gameSession == null) return;
        foreach (StatsContainer stats in FindObjectsByType<StatsContainer>(FindObjectsSortMode.None)) stats.UpdateStats();
        if (RedDotsManager.Instance != null) RedDotsManager.Instance.Refresh();
        if (leaderDialoguesContainer != null)
        {
            leaderDialoguesContainer.UpdateVictoryPoints(gameSession);
            leaderDialoguesContainer.CheckDead(gameSession);
        }
        foreach (District district in districts)
        {
            if (district != null) district.UpdateColor(false);
        }
    }

    public void RefreshLeaderDialogueButtons()
    {
        if (leaderDialoguesContainer != null) leaderDialoguesContainer.Create(gameSession.Countries);
    }

    /// <summary>
    /// Gives the grown-up Uniter his own scene object; null when the scene has none for him.
    /// </summary>
    public LeaderMonoBehaviour ReplaceUniterWithYoungAdultLeaderMonoBehaviour(Country country)
    {
        if (youngAdultUniterMonoBehaviour == null) return null;
        LeaderMonoBehaviour old = country.Leader.LeaderMB;
        if (old != null && old != youngAdultUniterMonoBehaviour) old.gameObject.SetActive(false);
        youngAdultUniterMonoBehaviour.gameObject.SetActive(true);
        youngAdultUniterMonoBehaviour.leader = country.Leader;
        country.Leader.LeaderMB = youngAdultUniterMonoBehaviour;
        while (leaderMonoBehaviours.Count <= country.CountryId) leaderMonoBehaviours.Add(null);
        leaderMonoBehaviours[country.CountryId] = youngAdultUniterMonoBehaviour;
        return youngAdultUniterMonoBehaviour;
    }

    public string GetLeaderDisplayName(E_Leader leaderType)
    {
        Country country = gameSession?.Countries.Find(item => item.Leader != null && item.Leader.LeaderType == leaderType);
        return country != null ? country.Leader.LeaderName : leaderType.ToString();
    }

    /// <summary>
    /// Opens the inventory window with the character's items and those of its country (the
    /// player's country when none is given), each offered to the other.
    /// </summary>
    public void OpenCharacterInventory(Unit unit, Country country = null)
    {
        if (inventoryWindow == null) return;
        country ??= gameSession.GetSingleplayerPlayerCountry();
        if (characterInventoryUI != null) characterInventoryUI.Show(unit, unit.Inventory, country, inventoryWindowUI);
        if (countryInventoryUI != null) countryInventoryUI.Show(country, country.Inventory, unit, inventoryWindowUI);
        if (inventoryWindowUI != null) inventoryWindowUI.SelectItem(null);
        inventoryWindow.Open();
    }

    /// <summary>
    /// Saves the game under the current profile, with a screenshot of the map when the scene can make one.
    /// </summary>
    public void Save()
    {
        if (screenshotMaker != null)
        {
            screenshotMaker.CreateAndSaveScreenshot(screenshot =>
            {
                if (MainMenuManager.currentProfile != null) MainMenuManager.currentProfile.LastSessionScreenshot = screenshot;
                MainMenuManager.SaveCurrentGameSession();
            });
            return;
        }
        MainMenuManager.SaveCurrentGameSession();
    }
}
