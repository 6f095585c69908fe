// Strategy game: the new-game flow (lore, the leader skipped then renamed, the welcome
// story), instruction slides on demand and the one-time map message per profile; a banter on its turn
// and the hint its timer hides.
using Xunit;

public class StrategyStoryTests
{
    const string NewGame = "Canvas/New game";

    [Fact]
    public void NewGameNamesTheLeaderAndTheMapMessageComesOncePerProfile()
    {
        Host host = new Host("StrategyMap");
        host.Run("frames 2", "click \"" + NewGame + "/Lore/Continue\"", "click \"" + NewGame + "/Leader creator/Skip\"",
            "click \"" + NewGame + "/Leader viewer/Buttons/Edit\"", "set \"" + NewGame + "/Leader viewer/leaderNameInputField\" \"Morwen the Grey\"",
            "click \"" + NewGame + "/Leader viewer/editModeButtons/Finish\"");
        ThePlayer leader = (ThePlayer)GameManager.Instance.gameSession.GetSingleplayerPlayerCountry().Leader;
        Assert.Equal("Morwen the Grey", leader.customLeaderInfo.name);
        Assert.Contains("\"Welcome, Morwen the Grey!\"", host.Run("show \"" + NewGame + "/Welcome story\""));
        host.Run("click \"" + NewGame + "/Welcome story/Next\"", "click \"" + NewGame + "/Welcome story/Next\"");
        Assert.False(host.Find(NewGame).activeSelf);
        Assert.Contains(E_IngameInstruction.mapFirstMessage, MainMenuManager.currentProfile.shownIngameInstructions);

        // The help button shows the slides any time; the next game of this profile skips the story.
        host.Run("click Canvas/Help/Help", "frames 1");
        Assert.Contains("\"1/2\"", host.Run("show \"" + StrategyEras.Instructions + "/Counter\""));
        host = new Host("StrategyMap", host.DataDir);
        host.Run("frames 2", "click \"" + NewGame + "/Lore/Continue\"", "click \"" + NewGame + "/Leader creator/Skip\"",
            "click \"" + NewGame + "/Leader viewer/Buttons/Accept\"", "click World_map/Ashmoor", "frames 1");
        Assert.False(host.Find(NewGame).activeSelf);
        Assert.Null(host.Find(StrategyEras.Instructions));

        // Reset in the menu's settings, the message comes again when a region panel first opens.
        Host menu = new Host("StrategyMenu", host.DataDir);
        menu.Run("click Canvas/Open settings", "click \"Canvas/Settings/Reset tutorials\"");
        host = new Host("StrategyMap", host.DataDir);
        host.Run("frames 2", "click World_map/Ashmoor", "frames 1");
        Assert.NotNull(host.Find(StrategyEras.Instructions));
    }

    [Fact]
    public void BanterPlaysOnItsTurnAndTheTimerHidesTheHint()
    {
        Host host = new Host("StrategyMap");
        host.Run("frames 2");
        Assert.True(host.Find("Canvas/Hint").activeSelf);
        StrategyTurns.QuietStart();
        while (GameManager.Instance.gameSession.CurrentMove < StrategyEras.BanterTurn) StrategyTurns.EndTurn(host);
        Assert.Contains("\"The borders are quiet tonight.\"", host.Run("frames 70", "show SubtitlesManager/subtitleText"));
        Assert.Contains("\"Grrr.\"", host.Run("frames 180", "show SubtitlesManager/subtitleText"));
        host.Run("frames 200");
        Assert.Null(host.Find("Canvas/Banter"));
        Assert.False(host.Find("Canvas/Hint").activeSelf);
    }
}
