// Strategy game, issue 7 jobs 6 and 7: talking to a character and creating the player's leader
// through the AI service (the local stand-in behind the OpenAI-like provider); the map's portraits,
// overlays and characters.
using System.Collections.Generic;
using Xunit;

public class StrategyCharactersTests
{
    // The menu with the OpenAI-like provider chosen, then a new game on the map.
    static Host NewGameWithAI()
    {
        Host host = new Host("StrategyMenu");
        host.Run("click Canvas/Open settings", "click Canvas/Settings/AI/Providers/OpenAI-like", "click Canvas/New game", "frames 3");
        return host;
    }

    [Fact]
    public void CharacterAnswersAndTheLeaderIsCreatedAndEdited()
    {
        Host host = NewGameWithAI();
        GameSession session = host.Any<GameManager>().gameSession;
        session.CurrentMove = 4;
        host.Run("click Canvas/Army", "click \"Canvas/Army album/Army UI/theArmyContentPanel/Army unit(Clone)/buttonDialog\"", "frames 1",
            "set \"Character dialog(Clone)/inputField\" Where do we march tomorrow?", "click \"Character dialog(Clone)/playerInputObject/Send\"", "frames 3");
        List<CharacterMessage> messages = session.GetSingleplayerPlayerCountry().Army.Units[0].CharacterDialog.messages;
        Assert.Equal(2, messages.Count);
        Assert.Equal("Where do we march tomorrow?", messages[0].characterMessage);
        Assert.True(messages[0].isMessageFromPlayer);
        Assert.Equal(4, messages[0].occuranceTurn);
        Assert.Equal("You are The Shadow Leader", messages[1].characterMessage);
        Assert.Equal(2, host.Find("Character dialog(Clone)/dialogsContainer").transform.childCount);

        // The leader is made from the player's words; viewed, finished, then renamed on the map.
        host.Run("click \"Character dialog(Clone)/goodbyeButton\"", "click \"Canvas/New leader\"", "frames 1", "click \"Canvas/New game setup/loreScreen/Read\"", "frames 1",
            "set \"Canvas/New game setup/Leader creator/leaderStoryInputField\" A quiet general from the northern hills. She hates waste.",
            "click \"Canvas/New game setup/Leader creator/Generate\"", "frames 3");
        Assert.Contains("\"A quiet general from the northern hills\"", host.Run("show \"Canvas/New game setup/Leader viewer/leaderInfoInputField\""));
        host.Run("click \"Canvas/New game setup/Viewer buttons/Finish\"", "frames 2",
            "click \"Canvas/Player leader/Edit\"", "set \"Canvas/Player leader/Leader viewer/leaderNameInputField\" Mara",
            "click \"Canvas/Player leader/Leader viewer/editModeButtons/Save\"");
        ThePlayer player = (ThePlayer)session.GetSingleplayerPlayerCountry().Leader;
        Assert.Equal("Mara", player.LeaderName);
        Assert.Equal("A quiet general from the northern hills", player.customLeaderInfo.lore);
        Assert.Equal("Mara", host.Get<TooltipTriggerLocalizedString>("Canvas/Player leader/Leader name tooltip").ContentText["playerName"].GetSourceValue(null));
    }
}
