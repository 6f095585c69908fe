// Strategy game: a region of the player's: its panel (bonus text, buildings), a governor
// put in through the army picker, building there, and the turn upkeep that the income forecast foretells.
using System.Linq;
using Xunit;

public class StrategyRegionsTests
{
    const string Panel = "Canvas/District panel";

    /// <summary>
    /// Sums every region's per-turn gold income; the upkeep test compares this sum with the actual
    /// change in gold after a turn.
    /// </summary>
    static int Forecast(Country country)
    {
        return country.Regions.Sum(r => r.GetResourceIncomeValuePerTurns(E_Resource.Gold));
    }

    [Fact]
    public void GovernorAndBuildingPayAtTheUpkeepAsForecast()
    {
        Host host = new Host("StrategyMap");
        host.Run("frames 2", "click World_map/Ashmoor");
        Country player = GameManager.Instance.gameSession.GetSingleplayerPlayerCountry();
        // The test treats the clicked Ashmoor as districts[0].
        DistrictInfo ashmoor = GameManager.districts[0].districtInfo;
        // Before anything is built, the bonus text asks for the Bonus Production building.
        Assert.Contains("Place Region Bonus Production to receive", host.Run("show \"" + Panel + "/regionBonusText\""));

        int gold = player.Resources[E_Resource.Gold].Quantity;
        // The picker closes once a unit is placed, and the building's 10 gold is taken at once,
        // not at the turn's end.
        host.Run("click \"" + Panel + "/Governor/addCharacterButton\"",
            "click \"Canvas/Army picker/theArmyContentPanel/Army unit(Clone)/buttonPlaceInRegion\"",
            "click \"" + Panel + "/Buildings/Building(Clone)/button\"");
        Assert.False(host.Find("Canvas/Army picker").activeSelf);
        Assert.Equal(CoreUnitIds.ShadowLeaderCustom, ashmoor.AssignedGovernor);
        Assert.True(ashmoor.CheckForBuilding(E_Building.BonusProduction));
        Assert.Equal(gold - 10, player.Resources[E_Resource.Gold].Quantity);
        Assert.Contains("Bonus is Active", host.Run("show \"" + Panel + "/regionBonusText\""));

        // The first upkeep waits out the governor's delay; the second pays him too.
        StrategyTurns.QuietStart();
        for (int turn = 0; turn < 2; turn++)
        {
            // Gold and the forecast are read again before each turn, because the governor's share
            // changes between the first and second upkeep.
            gold = player.Resources[E_Resource.Gold].Quantity;
            int forecast = Forecast(player);
            StrategyTurns.EndTurn(host);
            // After EndTurn the current country is the player again, so the whole round has
            // passed.
            Assert.Same(player, GameManager.Instance.gameSession.GetCurrentCountry);
            Assert.Equal(gold + forecast, player.Resources[E_Resource.Gold].Quantity);
        }
        // Once both turns are done, Ashmoor's gold income is the rules' district maintenance plus
        // 1 plus 4.
        Assert.Equal(GameManager.Instance.gameSession.GameRules.DistrictMaintenance + 1 + 4, ashmoor.GetResourceIncomeValuePerTurns(E_Resource.Gold));
    }

    /// <summary>
    /// Opens a fresh map and places the first unit of the army picker into the named slot of
    /// Ashmoor's panel (Governor, Searcher or Hospital), then returns the host for further turns.
    /// </summary>
    static Host AssignLeader(string slot)
    {
        Host host = new Host("StrategyMap");
        host.Run("frames 2", "click World_map/Ashmoor", "click \"" + Panel + "/" + slot + "/addCharacterButton\"",
            "click \"Canvas/Army picker/theArmyContentPanel/Army unit(Clone)/buttonPlaceInRegion\"");
        return host;
    }

    [Fact]
    public void SearcherFindsTheItemsAndTheResultIsShown()
    {
        // The search takes two turns. Afterwards the herbs are the country's only item, the
        // searcher slot is empty, and both the found-item window and the completion popup are
        // shown.
        Host host = AssignLeader("Searcher");
        StrategyTurns.QuietStart();
        StrategyTurns.EndTurn(host);
        StrategyTurns.EndTurn(host);
        Country player = GameManager.Instance.gameSession.GetSingleplayerPlayerCountry();
        Assert.Equal(StrategyWorld.HerbsId, Assert.Single(player.Inventory.Entries).ItemId);
        Assert.Null(GameManager.districts[0].districtInfo.AssignedSearcher);
        Assert.Contains("\"Healing herbs\"", host.Run("show \"Canvas/Item found\""));
        Assert.Contains("\"Nothing found\"", host.Run("show \"Artifact search completed(Clone)\""));
    }

    [Fact]
    public void HospitalHealsThePatientAndLetsHimGo()
    {
        Host host = new Host("StrategyMap");
        host.Run("frames 2");
        Unit leader = GameManager.Instance.gameSession.GetSingleplayerPlayerCountry().Army.Units[0];
        // The leader starts one point below its maximum, so a single turn of healing brings it to
        // full and frees the hospital slot.
        leader.CurrentDefPoints = leader.MaxDefPoints - 1;
        host.Run("click World_map/Ashmoor", "click \"" + Panel + "/Hospital/addCharacterButton\"",
            "click \"Canvas/Army picker/theArmyContentPanel/Army unit(Clone)/buttonPlaceInRegion\"");
        Assert.Equal(CoreUnitIds.ShadowLeaderCustom, GameManager.districts[0].districtInfo.AssignedHospitalResident);
        StrategyTurns.QuietStart();
        StrategyTurns.EndTurn(host);
        Assert.Equal(leader.MaxDefPoints, leader.CurrentDefPoints);
        Assert.Null(GameManager.districts[0].districtInfo.AssignedHospitalResident);
    }

    [Fact]
    public void PickerClosedWithoutAChoiceKeepsTheGovernor()
    {
        Host host = AssignLeader("Governor");
        // Closing the reopened picker without choosing a unit leaves the assigned governor in
        // place.
        host.Run("click \"" + Panel + "/Governor/addCharacterButton\"", "click \"Canvas/Army picker/Close\"");
        Assert.Equal(CoreUnitIds.ShadowLeaderCustom, GameManager.districts[0].districtInfo.AssignedGovernor);
    }

    [Fact]
    public void ALostRegionTakesEveryBuildingsEffectAlong()
    {
        Host host = new Host("StrategyMap");
        host.Run("frames 2", "click World_map/Ashmoor", "click \"" + Panel + "/Buildings/Building(Clone)/button\"");
        Country player = GameManager.Instance.gameSession.GetSingleplayerPlayerCountry();
        player.Resources[E_Resource.Gold] += 20;
        // Building.Build is called directly, not through the panel, and it raises the gold limit
        // from 100 to 120.
        Building.Build(E_Building.CentralRegion, GameManager.districts[0].districtInfo);
        Assert.Equal(120, player.Resources[E_Resource.Gold].Limit);

        // Losing the district takes the limit back to 100, while the district itself keeps its
        // CentralRegion building.
        player.RemoveDistrict(GameManager.districts[0]);
        Assert.Equal(100, player.Resources[E_Resource.Gold].Limit);
        Assert.Equal(new[] { E_Building.CentralRegion }, GameManager.districts[0].districtInfo.Buildings.Select(b => b.buildingType));
    }
}
