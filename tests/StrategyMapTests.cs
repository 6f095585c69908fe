// Strategy game: the map's game (new game, turns, saving and continuing a saved game).
using System.Collections.Generic;
using UnityStub;
using Xunit;

public class StrategyMapTests
{
    [Fact]
    public void NewGameIsSavedAndContinues()
    {
        Host host = new Host("StrategyMap");
        // Two frames let the map scene start a fresh game before the session is read.
        host.Run("frames 2");
        GameSession session = host.Any<GameManager>().gameSession;
        Assert.Equal(4, session.Countries.Count);
        Assert.True(session.GetCurrentCountry.Leader.IsPlayer);
        // The player's districts must come back in exactly this order: 0, 1, 11.
        Assert.Equal(new List<int> { 0, 1, 11 }, session.GetSingleplayerPlayerCountry().DistrictsIds);

        // The player's turn saves the game; the save loads back into the map.
        SaveArchiveStorage.FlushPendingSaves();
        // Pending saves are written first, so the save made on the player's turn is the profile's
        // single descriptor.
        List<SaveGameDescriptor> saves = SaveArchiveStorage.GetSaveDescriptorsForProfile(MainMenuManager.currentProfile.ProfileId);
        Assert.Single(saves);
        GameSession loaded = SaveArchiveStorage.LoadGameSession(saves[0]);
        // The loaded leader keeps its derived type and its SacredDistricts list 3, 4, 2, so the
        // save keeps data that belongs to that leader type.
        Assert.IsType<TheUniterTeen>(loaded.GetCountry(E_Country.TheUnifiedKingdom).Leader);
        Assert.Equal(new List<int> { 3, 4, 2 }, ((TheUniter)loaded.GetCountry(E_Country.TheUnifiedKingdom).Leader).SacredDistricts);

        // With sessionToLoad set before the scene reloads, the map adopts that very instance
        // instead of starting a new game, as Assert.Same checks.
        MainMenuManager.sessionToLoad = loaded;
        Engine.LoadScene("StrategyMap");
        host.Run("frames 2");
        GameManager gameManager = host.Any<GameManager>();
        Assert.Same(loaded, gameManager.gameSession);
        Country uniter = loaded.GetCountry(E_Country.TheUnifiedKingdom);
        // After loading, the district holder, the leader's link back to its country and the
        // scene's leader behaviour all point at the loaded objects.
        Assert.Same(uniter, GameManager.districts[3].districtInfo.holder);
        Assert.Same(uniter, uniter.Leader.Country);
        Assert.Same(uniter.Leader, host.Get<LeaderMonoBehaviour>("Leaders/Leader TheUnifiedKingdom").leader);
    }
}
