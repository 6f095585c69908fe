// Strategy game: with the AI provider picked in the menu and the leader made in the
// new-game window, a random event comes within a few turns; it is answered and rated; the AI's events
// and character messages are asked with the game's context (stats, recent events, the leader's lore).
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

public class StrategyAIEventsTests
{
    // The player's new game with the AI on: provider chosen, leader creation skipped, story read.
    static Host NewGameWithAI()
    {
        Host menu = new Host("StrategyMenu");
        menu.Run("click Canvas/Open settings", "click Canvas/Settings/AI/Providers/OpenAI-like", "click Canvas/Settings/Close settings");
        Host host = new Host("StrategyMap", menu.DataDir);
        host.Run("frames 2", "click \"Canvas/New game/Lore/Continue\"", "click \"Canvas/New game/Leader creator/Skip\"",
            "click \"Canvas/New game/Leader viewer/Buttons/Accept\"", "click \"Canvas/New game/Welcome story/Next\"", "click \"Canvas/New game/Welcome story/Next\"");
        return host;
    }

    [Fact]
    public void RandomEventIsAnsweredAndRatedAndTheAIGetsTheContext()
    {
        Host host = NewGameWithAI();
        Country player = GameManager.Instance.gameSession.GetSingleplayerPlayerCountry();
        StrategyTurns.QuietStart();
        for (int turn = 0; turn < 12 && host.Find(StrategyAIEvents.EventWindow) == null; turn++) StrategyTurns.EndTurn(host);
        Assert.NotNull(host.Find(StrategyAIEvents.EventWindow));
        EasyIngameEvent shown = player.easyRandomEventData.PendingEasyRandomEvents[0];
        Assert.Contains("\"" + shown.option1.optionName + "\"", host.Run("show \"" + StrategyAIEvents.EventWindow + "/option1Text\""));

        int gold = player.Resources[E_Resource.Gold].Quantity;
        host.Run("frames 61", "click \"" + StrategyAIEvents.EventWindow + "/eventDescriptionContainer/Option 1\"",
            "click \"" + StrategyAIEvents.EventWindow + "/consequensesDescriptionContainer/Rating/Good\"",
            "click \"" + StrategyAIEvents.EventWindow + "/consequensesDescriptionContainer/Close\"", "frames 1");
        Assert.Equal(gold + shown.option1.ResourceConsequences.Sum(c => c.changesQuantity), player.Resources[E_Resource.Gold].Quantity);
        Assert.Same(shown, player.easyRandomEventData.OccuredEasyRandomEvents.Single());
        Assert.Empty(player.easyRandomEventData.PendingEasyRandomEvents);
        Assert.Null(host.Find(StrategyAIEvents.EventWindow));
        Assert.Contains("\"isGoodFeedback\":true", File.ReadAllText(Path.Combine(host.DataDir, "easyRandomAIEventFeedback.txt")));

        // The AI's event and a character's message are asked with the context and come back pending.
        EasyRandomAIEventManager.Instance.RequestAPI();
        Unit leader = player.Army.Units[0];
        CharacterAIEventManager.Instance.RequestAPI(leader);
        host.Run("frames 3");
        Assert.True(player.easyRandomEventData.PendingEasyRandomEvents.Single().IsRuntimeAIGenerated);
        Assert.Single(leader.CharacterDialog.pendingMessages);
        string prompt = (string)StrategyAIService.Server.Requests.Last()["prompt"];
        Assert.Contains("Gold - " + player.Resources[E_Resource.Gold].Quantity, prompt);
        Assert.Contains(shown.eventShortDescription, prompt);
        Assert.Contains("is ruled by " + player.Leader.LeaderName, prompt);
    }

    // The player types an answer of his own; with no text nothing is asked, with text the AI
    // is asked for its outcome, which is applied under the player's words.
    [Fact]
    public void CustomAnswerIsTypedAndTheAIGivesItsOutcome()
    {
        Host host = NewGameWithAI();
        Country player = GameManager.Instance.gameSession.GetSingleplayerPlayerCountry();
        StrategyTurns.QuietStart();
        for (int turn = 0; turn < 12 && host.Find(StrategyAIEvents.EventWindow) == null; turn++) StrategyTurns.EndTurn(host);
        EasyIngameEvent shown = player.easyRandomEventData.PendingEasyRandomEvents[0];
        string question = StrategyAIEvents.EventWindow + "/eventDescriptionContainer/";
        int requests = StrategyAIService.Server.Requests.Count;
        Assert.Contains("Custom Option Error: Empty", host.Run("frames 61", "click \"" + question + "Custom option\""));
        Assert.Equal(requests, StrategyAIService.Server.Requests.Count);

        host.Run("set \"" + question + "Custom answer\" \"We light every lantern\"", "click \"" + question + "Custom option\"", "frames 3");
        Assert.Contains("with: We light every lantern.", (string)StrategyAIService.Server.Requests.Last()["prompt"]);
        Assert.Equal("We light every lantern", shown.customOption3.optionName);
        Assert.Same(shown, player.easyRandomEventData.OccuredEasyRandomEvents.Single());
        Assert.True(host.Find(StrategyAIEvents.EventWindow + "/consequensesDescriptionContainer").activeSelf);
    }

    // A character's reply without consequences is taken as a parsing error: the error shows, nothing is queued.
    [Fact]
    public void ACharacterReplyWithoutConsequencesShowsTheError()
    {
        Host host = NewGameWithAI();
        Unit leader = GameManager.Instance.gameSession.GetSingleplayerPlayerCountry().Army.Units[0];
        Inspector.Set(CharacterAIEventManager.Instance, "mainCharacterAIEventPromptJsonSchema", "{\"type\":\"object\",\"properties\":{\"characterMessage\":{\"type\":\"string\"}}}");
        CharacterAIEventManager.Instance.RequestAPI(leader);
        int pending = leader.CharacterDialog.pendingMessages.Count;
        Assert.DoesNotContain("exception", host.Run("frames 3"));
        Assert.Equal(pending, leader.CharacterDialog.pendingMessages.Count);
        Assert.True(host.Find("Canvas/AI error").activeSelf);
    }

    [Fact]
    public void AFailedRequestShowsTheErrorAndFallsBackToAPreparedEvent()
    {
        // The profile's default provider is the proxy, whose host this machine cannot reach.
        Host host = new Host("StrategyMap");
        host.Run("frames 2", "click \"Canvas/New game/Lore/Continue\"", "click \"Canvas/New game/Leader creator/Skip\"", "click \"Canvas/New game/Leader viewer/Buttons/Accept\"");
        Assert.IsType<GeminiAIAPIHandlerProxy>(MainMenuManager.currentProfile.settings.AISettings.GetCurrentAIAPIHandler());
        Country player = GameManager.Instance.gameSession.GetSingleplayerPlayerCountry();
        EasyRandomAIEventManager.Instance.RequestAPI();
        for (int i = 0; i < 3000 && player.easyRandomEventData.PendingEasyRandomEvents.Count == 0; i++) { host.Run("frames 1"); System.Threading.Thread.Sleep(2); }
        Assert.Equal(0, player.easyRandomEventData.PendingEasyRandomEvents.Single().FallbackEventIndex);
        Assert.True(host.Find("Canvas/AI error").activeSelf);

        // With no provider selected the request fails at once, and the fallback comes as well.
        MainMenuManager.currentProfile.settings.AISettings.SelectedAIAPIHandler = 0;
        EasyRandomAIEventManager.Instance.RequestAPI();
        Assert.Equal(2, player.easyRandomEventData.PendingEasyRandomEvents.Count);
    }
}
