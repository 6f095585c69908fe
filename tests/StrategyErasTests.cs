// Strategy game: era events give heroes (the wanderer to the first who makes a region
// without a bonus produce; the hermit to whoever takes his neutral region), the promo code brings its
// hero once per game, and a hero is gifted on his calendar date.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class StrategyErasTests
{
    /// <summary>
    /// Each hero that joins opens this window; it is closed before the next step so later finds see
    /// the next one.
    /// </summary>
    const string HeroWindow = "Canvas/Hero joins(Clone)";

    /// <summary>
    /// A hero counts as joined when any army unit carries his definition id.
    /// </summary>
    static bool Has(Country country, GameId id) { return country.Army.Units.Any(u => u.DefinitionId == id); }

    [Fact]
    public void HeroesJoinByEraEventsPromoCodeAndDate()
    {
        Host host = new Host("StrategyMap");
        // The first gifted hero gets today's date, given as day, month and year, before the first
        // frames run, so the map's start already finds it due and the Lantern Keeper is in the
        // army.
        LimitedTimeHeroSetting gift = StrategyKit.Get<List<LimitedTimeHeroSetting>>(host.Find("Gifted heroes").GetComponent<LimitedTimeBonusesManager>(), "listOfHeroes")[0];
        gift.dates.Add(new Vector3Int(DateTime.Now.Day, DateTime.Now.Month, DateTime.Now.Year));
        host.Run("frames 2");
        Country player = GameManager.Instance.gameSession.GetSingleplayerPlayerCountry();
        Assert.True(Has(player, StrategyEras.LanternKeeperId));

        // Building in Ashmoor makes a region without a bonus produce, and the wanderer arrives at
        // the end of the following turn.
        host.Run("click World_map/Ashmoor", "click \"Canvas/District panel/Buildings/Building(Clone)/button\"");
        StrategyTurns.QuietStart();
        StrategyTurns.EndTurn(host);
        Assert.True(Has(player, StrategyEras.WandererId));
        Assert.Contains("\"A character joins you!\"", host.Run("show \"" + HeroWindow + "\""));
        host.Run("click \"" + HeroWindow + "/Close\"", "frames 1");

        // The hermit waits in the region that became free and joins the one who takes it.
        District lantern = GameManager.districts[11];
        // Dropping district 11 makes it free; invoking mainInfoChanged refreshes the map so the
        // hermit's marker appears on it.
        player.RemoveDistrict(lantern);
        GameManager.Instance.mainInfoChanged.Invoke();
        Assert.NotNull(host.Find("Hero marker(Clone)"));
        // Taking the district back by a click brings the hermit into the army and removes the
        // marker.
        host.Run("click \"World_map/" + lantern.name + "\"", "frames 1");
        Assert.True(Has(player, StrategyEras.HermitId));
        Assert.Null(host.Find("Hero marker(Clone)"));

        // A wrong code only opens the invalid-code screen and gives nothing.
        host.Run("click \"Canvas/Open promo code\"", "set \"Canvas/Promo code/inputField\" wrong", "click \"Canvas/Promo code/Redeem\"");
        Assert.True(host.Find("Canvas/Promo code/invalidCodeErrorScreen").activeSelf);
        // Redeem is pressed twice: the first press brings the minister, the second shows the
        // already-redeemed screen and leaves his count at one.
        host.Run("set \"Canvas/Promo code/inputField\" NightShade", "click \"Canvas/Promo code/Redeem\"", "click \"Canvas/Promo code/Redeem\"");
        Assert.Equal(1, player.Army.Units.Count(u => u.DefinitionId == StrategyEras.MinisterId));
        Assert.True(host.Find("Canvas/Promo code/redeemedCodeErrorScreen").activeSelf);
    }

    [Fact]
    public void TheGeneralDefectsToThePeacefulCountryWhenTheTribeFightsTwoWars()
    {
        Host host = new Host("StrategyMap");
        host.Run("frames 2");
        GameSession session = GameManager.Instance.gameSession;
        Country tribe = session.GetCountry(E_Country.TheWarTribe);
        // Forcing the era event gives the general to the tribe; its hero window is closed before
        // the wars.
        IngameEventsManager.Instance.ForceOccurEvent(StrategyEras.GeneralEvent, tribe);
        host.Run("click \"" + HeroWindow + "/Close\"", "frames 1");

        // With one war the general stays with the tribe.
        GameManager.Instance.DeclareWar(tribe, session.GetCountry(E_Country.TheUnifiedKingdom));
        Assert.True(Has(tribe, CoreUnitIds.AccompliceGeneral));
        // A second war makes him defect: he leaves the tribe, and his defector form joins the
        // player's army.
        GameManager.Instance.DeclareWar(tribe, session.GetCountry(E_Country.Expedition));
        Assert.False(Has(tribe, CoreUnitIds.AccompliceGeneral));
        Assert.True(Has(session.GetSingleplayerPlayerCountry(), CoreUnitIds.AccompliceDefector));
        // The tribe's relationships are looked up by its numeric country id; exactly two of them
        // must be at war.
        Assert.Equal(2, session.FindCountryRelationships((int)E_Country.TheWarTribe).Count(r => r.AtWar));
        Assert.Contains("\"A character joins you!\"", host.Run("show \"" + HeroWindow + "/resultHintText\""));
    }
}
