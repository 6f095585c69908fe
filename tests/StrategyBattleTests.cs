// Strategy game: a battle over a district (AI against AI settled at once; with the player the
// preview screen with the sides' roles, then accept or retreat).
using Xunit;

public class StrategyBattleTests
{
    const string Preview = "Canvas/BattleManager/battlePreviewScreen";

    static Host StartWarWithUniter()
    {
        Host host = new Host("StrategyMap");
        host.Run("frames 2",
            "click \"Leaders/Leader TheUnifiedKingdom/Talk\"",
            "click \"Leaders/Leader TheUnifiedKingdom/dialogWindow/diplomacyButtons/Declare war\"");
        return host;
    }

    [Fact]
    public void AiAgainstAiIsSettledAtOnce()
    {
        Host host = new Host("StrategyMap");
        host.Run("frames 2");
        GameManager gameManager = host.Any<GameManager>();
        GameSession session = gameManager.gameSession;
        Country tribe = session.GetCountry(E_Country.TheWarTribe);
        Country expedition = session.GetCountry(E_Country.Expedition);
        District border = GameManager.districts[8];

        gameManager.DeclareWar(tribe, expedition);
        gameManager.Attack(tribe, border);

        // No window opens; one side won and got its bonus, and the district has a holder from the battle.
        Assert.False(host.Find(Preview).activeSelf);
        Assert.False(gameManager.IsInBattleMode);
        Country holder = border.districtInfo.holder;
        Assert.True(holder == tribe || holder == expedition);
        Country loser = holder == tribe ? expedition : tribe;
        Assert.Equal(session.GameRules.VictoryBonusInGold + 30, holder.Resources[E_Resource.Gold].Quantity);
        Assert.DoesNotContain(8, loser.DistrictsIds);
    }

    [Fact]
    public void PlayerRetreatsOrAccepts()
    {
        Host host = StartWarWithUniter();
        host.Run("click \"World_map/Cinder Vale\"", "frames 2");
        GameManager gameManager = host.Any<GameManager>();
        Assert.True(host.Find(Preview).activeSelf);
        Assert.True(gameManager.IsInBattleMode);
        Assert.Contains("Cinder Vale", host.Run("show \"" + Preview + "/regionAtStakeText\""));
        string preview = host.Run("show \"" + Preview + "\"");
        Assert.Contains("defendingCountryRoleText [on] (0, 0, 0) RectTransform TextMeshProUGUI \"Defender\"", preview);
        Assert.Contains("attackingCountryEffectsText [on] (0, 0, 0) RectTransform TextMeshProUGUI \"Places first; takes the region on victory.\"", preview);

        // Retreat asks first; confirmed, the defender keeps the district and gets the victory bonus.
        Country uniter = gameManager.gameSession.GetCountry(E_Country.TheUnifiedKingdom);
        int victoryPoints = uniter.Resources[E_Resource.VictoryPoints].Quantity;
        host.Run("click \"" + Preview + "/Retreat\"", "frames 2", "click \"ConfirmBox(Clone)/Confirm\"", "frames 2");
        Assert.Contains("Defeat", host.Run("show \"Canvas/BattleManager/battleOverScreen/VerdictText\""));
        Assert.Equal(uniter, GameManager.districts[2].districtInfo.holder);
        Assert.Equal(victoryPoints + gameManager.gameSession.GameRules.VictoryBonusInVictoryPoints, uniter.Resources[E_Resource.VictoryPoints].Quantity);
        host.Run("click \"Canvas/BattleManager/battleOverScreen/Close\"", "frames 2");
        Assert.False(gameManager.IsInBattleMode);

        // Attacking again and accepting opens the placement with the player's army.
        host.Run("click \"World_map/Cinder Vale\"", "frames 2", "click \"" + Preview + "/Start battle\"", "frames 2");
        Assert.False(host.Find(Preview).activeSelf);
        Assert.True(host.Find("Canvas/BattleManager/Left team/Army").activeSelf);
        Assert.Contains("The Shadow Leader", host.Run("show \"Canvas/BattleManager/Left team/Army\""));
    }
}
