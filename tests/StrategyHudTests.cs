// Strategy game: the map's HUD shows what the session says: the red dots follow the current
// leader's flags (found items light the inventory's, the army and inventory buttons clear
// them; every inventory button does), the gold counter follows a building's cost at once, and
// the leader art goes to war only with an enemy (the player's own portrait is at peace with its country).
using UnityEngine;
using Xunit;

public class StrategyHudTests
{
    [Fact]
    public void RedDotsFollowTheLeadersFlags()
    {
        Host host = new Host("StrategyMap");
        host.Run("frames 2");
        Assert.False(host.Find("Canvas/Red dots/armyDot").activeSelf);
        Assert.False(host.Find("Canvas/Red dots/inventoryDot").activeSelf);

        // The wanderer joins the player's army: its dot lights up; the items the leader's search finds
        // light the inventory's.
        host.Run("click World_map/Ashmoor", "click \"Canvas/District panel/Buildings/Building(Clone)/button\"", "frames 1",
            "click \"Canvas/District panel/Close\"", "click \"World_map/Lantern Coast\"", "frames 1",
            "click \"Canvas/District panel/Searcher/addCharacterButton\"", "frames 1",
            "click \"Canvas/Army picker/theArmyContentPanel/Army unit(Clone)/buttonPlaceInRegion\"", "frames 1", "click \"Canvas/District panel/Close\"");
        StrategyTurns.QuietStart();
        StrategyTurns.EndTurn(host);
        Assert.True(GameManager.Instance.gameSession.GetSingleplayerPlayerCountry().Leader.armyRedDot);
        Assert.True(host.Find("Canvas/Red dots/armyDot").activeSelf);
        StrategyTurns.EndTurn(host);
        Assert.True(host.Find("Canvas/Red dots/inventoryDot").activeSelf);

        // The HUD's army button clears the army dot, an army row's inventory button the inventory dot.
        host.Run("click Canvas/Army", "frames 1");
        Assert.False(host.Find("Canvas/Red dots/armyDot").activeSelf);
        host.Run("click \"Canvas/Army album/Army UI/theArmyContentPanel/Army unit(Clone)/Inventory\"", "frames 1");
        Assert.False(host.Find("Canvas/Red dots/inventoryDot").activeSelf);

        // So do a character dialog's and the army picker's; the dot lit again each time
        // as found items light it.
        RedDotsManager.Instance.SetInventoryDot(true);
        host.Run("click \"Canvas/Inventory/Close\"", "frames 1", "click \"Canvas/Army album/Army UI/theArmyContentPanel/Army unit(Clone)/buttonDialog\"", "frames 1",
            "click \"Character dialog(Clone)/Inventory\"", "frames 1");
        Assert.False(host.Find("Canvas/Red dots/inventoryDot").activeSelf);
        RedDotsManager.Instance.SetInventoryDot(true);
        host.Run("click \"Canvas/Inventory/Close\"", "frames 1", "click \"Character dialog(Clone)/goodbyeButton\"", "frames 1", "click \"Canvas/Army album/Close\"", "frames 1",
            "click \"World_map/Lantern Coast\"", "frames 1", "click \"Canvas/District panel/Governor/addCharacterButton\"", "frames 1",
            "click \"Canvas/Army picker/theArmyContentPanel/Army unit(Clone)/Inventory\"", "frames 1");
        Assert.True(host.Find("Canvas/Inventory").activeSelf);
        Assert.False(host.Find("Canvas/Red dots/inventoryDot").activeSelf);
    }

    [Fact]
    public void GoldSpentOnABuildingShowsAtOnce()
    {
        Host host = new Host("StrategyMap");
        host.Run("frames 2");
        int gold = GameManager.Instance.gameSession.GetSingleplayerPlayerCountry().Resources[E_Resource.Gold].Quantity;
        host.Run("click \"World_map/Lantern Coast\"", "click \"Canvas/District panel/Buildings/Building(Clone)/button\"");
        Assert.Equal(gold - 10 + "/100", host.Get<TMPro.TMP_Text>("Canvas/Resources/Counter(Clone)/resourseQuantityText").text);
    }

    [Fact]
    public void OwnPortraitStaysAtPeaceAndAnEnemysGoesToWar()
    {
        Host host = new Host("StrategyMap");
        string output = host.Run("frames 2", "click \"Leaders/Leader ShadowLands/Talk\"", "frames 2",
            "click \"Leaders/Leader TheUnifiedKingdom/Talk\"", "click \"Leaders/Leader TheUnifiedKingdom/dialogWindow/diplomacyButtons/Declare war\"", "frames 1");
        Assert.DoesNotContain("exception:", output);
        Assert.Equal(0, host.Get<Animator>("Leaders/Leader ShadowLands").GetInteger("State"));
        Assert.Equal(1, host.Get<Animator>("Leaders/Leader TheUnifiedKingdom").GetInteger("State"));
    }
}
