// Strategy game: talking to a character and creating the player's leader
// through the AI service (the local stand-in behind the OpenAI-like provider); the map's portraits,
// overlays and characters.
using System.Collections.Generic;
using UnityStub;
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

    [Fact]
    public void MapShowsPortraitsOverlaysCollectionAndTheUniterGrowingUp()
    {
        Host host = new Host("StrategyMap");
        host.Run("frames 2");
        GameSession session = host.Any<GameManager>().gameSession;
        Country player = session.GetSingleplayerPlayerCountry(), uniter = session.GetCountry(E_Country.TheUnifiedKingdom);

        // The Uniter's portrait opens his dialog; declaring war there turns his art to war.
        UnityEngine.Transform uniterPortrait = host.Find("Canvas/Leader portraits").transform.GetChild(1 + uniter.CountryId);
        UiInput.Click(uniterPortrait.Find("button").gameObject);
        host.Run("click \"Leaders/Leader TheUnifiedKingdom/dialogWindow/diplomacyButtons/Declare war\"", "frames 1");
        Assert.Equal(1, host.Get<UnityEngine.Animator>("Leaders/Leader TheUnifiedKingdom").GetInteger("State"));

        // The governors' overlay: one marker a district, the player's governor shows after a change.
        host.Run("click \"Canvas/View filters/Toggle Governor icon\"");
        GameManager.districts[0].districtInfo.AssignedGovernor = player.Army.Units[0].DefinitionId;
        host.Any<GameManager>().mainInfoChanged.Invoke();
        UnityEngine.Transform icons = host.Find("Overlays/Governor icons").transform;
        Assert.Equal(GameManager.districts.Count, icons.childCount);
        Assert.True(icons.GetChild(0).Find("IconRoot").gameObject.activeSelf);
        Assert.False(icons.GetChild(1).Find("IconRoot").gameObject.activeSelf);

        // The store's collection: the player's leader collected, the Conqueror missed, the Explorer died.
        session.GetCountry(E_Country.Expedition).Army.DiedHeroes.Add(session.GetCountry(E_Country.Expedition).Army.Units[0]);
        session.GetCountry(E_Country.Expedition).Army.Units.Clear();
        host.Run("click Canvas/Army");
        CharacterStatusView[] status = host.Find("Canvas/Army album/Army UI/storeContentPanel").GetComponentsInChildren<CharacterStatusView>();
        Assert.Equal(new[] { UnityEngine.Color.green, UnityEngine.Color.yellow, UnityEngine.Color.gray },
            System.Array.ConvertAll(status, item => StrategyKit.Get<UnityEngine.UI.Image>(item, "backgroundImage").color));

        // On move 10 the Teen Uniter grows up: a new leader, his grown-up art and army character.
        session.CurrentMove = 9;
        host.Run("click \"Canvas/Army album/Close\"", "click \"Canvas/End turn\"", "frames 2");
        Assert.Equal(typeof(TheUniter), uniter.Leader.GetType());
        Assert.True(host.Find("Leaders/Leader TheUnifiedKingdom YA").activeSelf);
        Assert.Equal(CoreUnitIds.UniterYoungAdult, uniter.Army.Units[0].DefinitionId);
        Assert.NotNull(host.Find("The Uniter has grown up(Clone)"));
    }
}
