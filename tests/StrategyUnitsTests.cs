// Strategy game: placing units and playing turns, the battle's consequences, the
// army and store album, the unit info window.
using UnityEngine;
using UnityStub;
using Xunit;

public class StrategyUnitsTests
{
    const string Board = "Canvas/BattleManager/";
    const string Unit = "/Unit on battleboard(Clone)";

    // The player attacks the Uniter's district 2 and accepts the battle: the placement opens.
    static Host PlayerAttacks()
    {
        Host host = new Host("StrategyMap");
        host.Run("frames 2",
            "click \"Leaders/Leader TheUnifiedKingdom/Talk\"",
            "click \"Leaders/Leader TheUnifiedKingdom/dialogWindow/diplomacyButtons/Declare war\"",
            "click \"World_map/Cinder Vale\"", "frames 2",
            "click \"" + Board + "battlePreviewScreen/Start battle\"", "frames 2");
        return host;
    }

    static UnitOnBattleboard OnPlace(Host host, string team, int place)
    {
        return host.Get<UnitOnBattleboard>(Board + team + "/" + place + Unit);
    }

    [Fact]
    public void UnitsArePlacedAndTurnsPlayedWithAbilities()
    {
        Host host = PlayerAttacks();
        // Chosen and placed, clicked again to withdraw, then placed by the auto placement; ready.
        host.Run("click \"" + Board + "Left team/Army/Army UI/theArmyContentPanel/Army unit(Clone)/buttonChooseForBattle\"",
            "click \"" + Board + "Left team/2\"");
        Assert.NotNull(OnPlace(host, "Left team", 2));
        host.Run("click \"" + Board + "Left team/2" + Unit + "\"", "frames 1");
        Assert.Null(OnPlace(host, "Left team", 2));
        host.Run("click \"" + Board + "Left team/Army/Auto placement\"", "frames 1", "click \"" + Board + "Left team/Ready\"", "frames 1");
        UnitOnBattleboard leader = OnPlace(host, "Left team", 0);
        Assert.Equal("The Shadow Leader", leader.unit.GetUnitInfo().UnitName);
        // A unit neither shielded nor frozen shows neither hint.
        Assert.False(host.Find(Board + "Left team/0" + Unit + "/shieldHint").activeSelf);
        Assert.False(host.Find(Board + "Left team/0" + Unit + "/freezingHint").activeSelf);

        // The AI placed its leader and the soldiers it bought; the player's turn: the Shadow Leader
        // freezes the Uniter (third ability, a target, pressed again), which costs an action point.
        UnitOnBattleboard uniter = OnPlace(host, "Right team", 0);
        Assert.NotNull(OnPlace(host, "Right team", 3));
        Transform abilities = host.Find(Board + "Left team/Selected unit/abilitiesContainer").transform;
        Assert.Equal(3, abilities.childCount);
        UiInput.Click(abilities.GetChild(2).gameObject);
        host.Run("click \"" + Board + "Right team/0" + Unit + "\"");
        UiInput.Click(abilities.GetChild(2).gameObject);
        Assert.Equal("Guard", abilities.GetChild(2).Find("abilityNameText").GetComponent<TMPro.TMP_Text>().text);
        Assert.True(uniter.IsFreezed);
        Assert.Equal(2, host.Any<BattleManager>().leftTeam.ActionPoints);

        // The frozen Uniter loses his turn; the player skips the next one, and a soldier strikes.
        host.Run("frames 240");
        Assert.False(uniter.IsFreezed);
        Assert.Equal(6f, leader.unit.CurrentDefPoints);
        host.Run("click \"" + Board + "Left team/Buttons/Skip turn\"", "frames 250");
        Assert.Equal(3f, leader.unit.CurrentDefPoints);
    }

    [Fact]
    public void LostDefenceMovesTheDistrictAndChargesTheLoserOnce()
    {
        Host host = new Host("StrategyMap");
        host.Run("frames 2");
        GameManager gameManager = host.Any<GameManager>();
        GameSession session = gameManager.gameSession;
        Country player = session.GetSingleplayerPlayerCountry(), uniter = session.GetCountry(E_Country.TheUnifiedKingdom);
        player.Resources[E_Resource.VictoryPoints] += 20;
        gameManager.DeclareWar(uniter, player);
        gameManager.Attack(uniter, GameManager.districts[1]);

        // The player defends alone and lets the Uniter's army strike until his leader falls.
        host.Run("click \"" + Board + "battlePreviewScreen/Start battle\"", "frames 1",
            "click \"" + Board + "Right team/Army/Auto placement\"", "click \"" + Board + "Right team/Ready\"");
        GameObject over = host.Find(Board + "battleOverScreen");
        for (int turn = 0; turn < 12 && !over.activeSelf; turn++) host.Run("click \"" + Board + "Right team/Buttons/Skip turn\"", "frames 200");
        Assert.Contains("Defeat", host.Run("show \"" + Board + "battleOverScreen/VerdictText\""));

        // The district goes to the Uniter; the player pays the defeat fine and the lost district once.
        GameRules rules = session.GameRules;
        Assert.Same(uniter, GameManager.districts[1].districtInfo.holder);
        Assert.DoesNotContain(1, player.DistrictsIds);
        Assert.Equal(20 + rules.DefeatFineInVictoryPoints + rules.DistrictLostInCombat, player.Resources[E_Resource.VictoryPoints].Quantity);
        Assert.Equal(0, session.ConqueredEnemyDistricts);
        Assert.Null(host.Any<UnitOnBattleboard>());
        host.Run("click \"" + Board + "battleOverScreen/Close\"", "frames 2");
        Assert.False(gameManager.IsInBattleMode);
    }

    [Fact]
    public void AlbumBuysFiresHealsAndWithdrawsFromARegion()
    {
        const string Rows = "Canvas/Army album/Army UI/theArmyContentPanel/";
        Host host = new Host("StrategyMap");
        host.Run("frames 2", "click Canvas/Army");
        Country player = host.Any<GameManager>().gameSession.GetSingleplayerPlayerCountry();
        Resource gold = player.Resources[E_Resource.Gold];
        int start = gold.Quantity;

        // Hired for 10 gold; fired unwounded, the cost comes back.
        host.Run("click \"Canvas/Army album/Army UI/storeContentPanel/Store unit(Clone)/button\"", "frames 1");
        Assert.Equal(2, player.Army.Units.Count);
        Assert.Equal(start - 10, gold.Quantity);
        Transform rows = host.Find(Rows).transform;
        UiInput.Click(rows.GetChild(1).Find("buttonFire").gameObject);
        Assert.Single(player.Army.Units);
        Assert.Equal(start, gold.Quantity);

        // The wounded leader is healed for a gold a point; as governor of district 0 he resigns.
        Unit leader = player.Army.Units[0];
        leader.CurrentDefPoints = 2;
        GameManager.districts[0].districtInfo.AssignedGovernor = leader.DefinitionId;
        TheArmyUI.armyChanged.Invoke();
        Assert.Contains("Heal (4 Gold)", host.Run("frames 1", "show \"" + Rows + "Army unit(Clone)/buttonHealText\""));
        host.Run("click \"" + Rows + "Army unit(Clone)/buttonHeal\"", "click \"" + Rows + "Army unit(Clone)/buttonPlaceInRegion\"", "frames 1");
        Assert.Equal(6f, leader.CurrentDefPoints);
        Assert.Equal(start - 4, gold.Quantity);
        Assert.Null(GameManager.districts[0].districtInfo.AssignedGovernor);
        Assert.False(host.Find(Rows + "Army unit(Clone)/buttonPlaceInRegion").activeSelf);
    }

    [Fact]
    public void UnitInfoWindowShowsTagsAndAbilities()
    {
        Host host = new Host("StrategyMap");
        host.Run("frames 2", "click Canvas/Army", "click \"Canvas/Army album/Army UI/storeContentPanel/Store unit(Clone)/unitInfoOpener/Info\"");
        string shown = host.Run("show \"Unit info(Clone)\"");
        Assert.Contains("unitNameText [on] (0, 0, 0) RectTransform TextMeshProUGUI \"A Soldier\"", shown);
        Assert.Contains("maxHealthText [on] (0, 0, 0) RectTransform TextMeshProUGUI \"4\"", shown);
        Assert.Contains("\"Infantry\"", host.Run("show \"Unit info(Clone)/essentialTagContainer\""));
        Assert.Contains("\"Human\"", host.Run("show \"Unit info(Clone)/tagContainer\""));
        Assert.Equal(1, host.Find("Unit info(Clone)/abilityContainer").transform.childCount);
        host.Run("click \"Unit info(Clone)/Close\"", "frames 1");
        Assert.Null(host.Find("Unit info(Clone)"));
    }

    // The leader's class tag, and an ability tile's tooltip opened by the pointer.
    [Fact]
    public void LeaderInfoShowsItsClassAndTheAbilityTooltip()
    {
        Host host = new Host("StrategyMap");
        host.Run("frames 2", "click Canvas/Army", "click \"Canvas/Army album/Army UI/theArmyContentPanel/Army unit(Clone)/unitInfoOpener/Info\"");
        Assert.Contains("\"Leader\"", host.Run("show \"Unit info(Clone)/essentialTagContainer\""));
        Assert.False(host.Find("Unit info(Clone)/abilityContainer/Ability(Clone)/tooltipPanel").activeSelf);
        host.Run("click \"Unit info(Clone)/abilityContainer/Ability(Clone)\"");
        string tile = host.Run("show \"Unit info(Clone)/abilityContainer/Ability(Clone)\"");
        Assert.Contains("abilityNameText [on] (0, 0, 0) RectTransform TextMeshProUGUI \"Strike\"", tile);
        Assert.Contains("abilityDescription [on] (0, 0, 0) RectTransform TextMeshProUGUI \"Strike\\n\\nCan be used on:\\nenemies \"", tile);
        // The Guard tile's action points, the number filled in.
        host.Run("frames 1", "click \"Unit info(Clone)/abilityContainer/Ability(Clone)[2]\"");
        Assert.Contains("\"Will need -1 Action Points\"", host.Run("show \"Unit info(Clone)/abilityContainer/Ability(Clone)[2]\""));
    }
}
