// Strategy game, issue 15: the map's HUD shows what the session says: the red dots follow the current
// leader's flags, the gold counter follows a building's cost at once, and the leader art goes to war
// only with an enemy (the player's own portrait is at peace with its country).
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

        // The wanderer joins the player's army: its dot lights up.
        host.Run("click World_map/Ashmoor", "click \"Canvas/District panel/Buildings/Building(Clone)/button\"");
        StrategyTurns.QuietStart();
        StrategyTurns.EndTurn(host);
        Assert.True(GameManager.Instance.gameSession.GetSingleplayerPlayerCountry().Leader.armyRedDot);
        Assert.True(host.Find("Canvas/Red dots/armyDot").activeSelf);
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
