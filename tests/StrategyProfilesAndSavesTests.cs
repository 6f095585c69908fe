// Strategy game: the profiles are saved when the settings close and read back by the next
// start; the map saves the running game (queued, with its screenshot, and directly); the profile's saves
// are listed and validated, one is loaded by the menu into the map, renamed and deleted.
using System.Collections.Generic;
using System.IO;
using Xunit;

public class StrategyProfilesAndSavesTests
{
    [Fact]
    public void ProfilesAndSavesRoundTrip()
    {
        Host menu = new Host("StrategyMenu");
        menu.Run("frames 1", "click Canvas/Open settings", "set \"Canvas/Settings/Sound/music volume\" 0.25", "click Canvas/Settings/Close settings");
        new Host("StrategyMenu", menu.DataDir);
        Assert.Equal(0.25f, MainMenuManager.currentProfile.settings.audioSettings.musicVolume);

        Host map = new Host("StrategyMap", menu.DataDir);
        map.Run("frames 2");
        SaveArchiveStorage.FlushPendingSaves();
        GameSession session = GameManager.Instance.gameSession;
        string profileId = MainMenuManager.currentProfile.ProfileId;
        List<SaveGameDescriptor> saves = SaveArchiveStorage.GetSaveDescriptorsForProfile(profileId);
        Assert.Single(saves);
        Assert.True(saves[0].IsLoadable);
        SaveArchiveStorage.LoadScreenshotIntoDescriptor(saves[0]);
        Assert.NotEmpty(saves[0].ScreenshotBytes);

        session.CurrentMove = 7;
        SaveArchiveStorage.SaveGameSession(session, profileId, null);
        saves = SaveArchiveStorage.GetSaveDescriptorsForProfile(profileId);
        Assert.Single(saves);
        Host menuAgain = new Host("StrategyMenu", menu.DataDir);
        menuAgain.Any<MainMenuManager>().LoadGame(saves[0]);
        menuAgain.Run("frames 2");
        Assert.Equal(session.SessionId, GameManager.Instance.gameSession.SessionId);
        Assert.Equal(7, GameManager.Instance.gameSession.CurrentMove);

        SaveArchiveStorage.FlushPendingSaves();
        SaveArchiveStorage.RenameSave(SaveArchiveStorage.GetSaveDescriptorsForProfile(profileId)[0], "Before the war");
        saves = SaveArchiveStorage.GetSaveDescriptorsForProfile(profileId);
        Assert.Equal("Before the war", saves[0].SaveName);
        Assert.Equal("Before the war", SaveArchiveStorage.LoadGameSession(saves[0]).SessionName);
        SaveArchiveStorage.DeleteSave(saves[0]);
        Assert.Empty(SaveArchiveStorage.GetSaveDescriptorsForProfile(profileId));
    }

    // A save whose archive on disk is broken is written anew, not refused.
    [Fact]
    public void ABrokenSaveArchiveIsOverwritten()
    {
        Host map = new Host("StrategyMap");
        map.Run("frames 2");
        SaveArchiveStorage.FlushPendingSaves();
        GameSession session = GameManager.Instance.gameSession;
        string profileId = MainMenuManager.currentProfile.ProfileId;
        File.WriteAllText(SaveArchiveStorage.GetArchivePathForSaveId(session.SessionId), "not a zip");
        session.CurrentMove = 3;
        SaveArchiveStorage.SaveGameSession(session, profileId, null);
        Assert.Equal(3, SaveArchiveStorage.LoadGameSession(SaveArchiveStorage.GetSaveDescriptorsForProfile(profileId)[0]).CurrentMove);
    }
}
