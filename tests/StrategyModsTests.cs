// Strategy game: the mod list of the menu shows the installed mod, the chosen one goes
// with the new game (cached, its hero with text, art, voice and ability in the player's army, its
// banter registered), and the next menu start cleans the cache of what no save names.
using System.IO;
using System.IO.Compression;
using System.Linq;
using UnityEngine;
using Xunit;

public class StrategyModsTests
{
    [Fact]
    public void ChosenModJoinsTheNewGameAndTheCacheIsCleaned()
    {
        Host menu = new Host("StrategyMenu");
        File.WriteAllText(Path.Combine(menu.DataDir, "Mods", "broken.zip"), "not a zip");
        menu.Run("click Canvas/Open mods");
        ModPreviewItem[] rows = menu.Find("Canvas/Mods/List").GetComponentsInChildren<ModPreviewItem>();
        Assert.Equal(new[] { StrategyExampleMod.DisplayName, "broken" }, rows.Select(r => StrategyKit.Get<TMPro.TMP_Text>(r, "modName").text));
        Assert.True(StrategyKit.Get<GameObject>(rows[1], "errorIcon").activeSelf);

        menu.Run("set \"Canvas/Mods/List/Mod(Clone)/activateModToggle\" true", "click Canvas/New game", "frames 2");
        GameSession session = GameManager.Instance.gameSession;
        ActiveModReference mod = Assert.Single(session.ActiveMods);
        Assert.True(File.Exists(mod.cachedArchivePath));
        Unit hero = session.GetSingleplayerPlayerCountry().Army.Units.Single(u => u.DefinitionId == ModManager.FormCharacterDefinitionId("book", "hero"));
        UnitInfo info = hero.GetUnitInfo();
        Assert.Equal(StrategyExampleMod.HeroName, info.UnitName);
        Assert.Equal(0.04f, info.Icon.bounds.size.x, 3);
        Assert.Equal(0.5f, info.UniversalAudioLines[0].SelectAudioClip().length);
        Assert.Equal("Page cut", info.Abilities[0].AbilityName);
        Assert.Contains(ResourcesManager.Instance.StartBanters, b => b.name == "mod.book.banter.greeting");

        SaveArchiveStorage.FlushPendingSaves();
        string stray = Path.Combine(menu.DataDir, "ModCache", "old.zip");
        File.WriteAllText(stray, "left over");
        new Host("StrategyMenu", menu.DataDir);
        Assert.False(File.Exists(stray));
        Assert.True(File.Exists(mod.cachedArchivePath));
        ModManager.SetSelectedModsForNextNewSession(null);
    }

    // A mod made for a later game version is listed with the reason and cannot be chosen; a saved
    // choice of it is dropped at the new game.
    [Fact]
    public void ModForALaterGameVersionStaysOut()
    {
        Host menu = new Host("StrategyMenu");
        using (ZipArchive zip = ZipFile.Open(Path.Combine(menu.DataDir, "Mods", "future.zip"), ZipArchiveMode.Create))
        using (StreamWriter w = new StreamWriter(zip.CreateEntry("manifest.json").Open()))
            w.Write("{ \"modId\": \"future\", \"displayName\": \"Future\", \"gameVersion\": { \"min\": \"0.7\" } }");
        menu.Run("click Canvas/Open mods");
        ModPreviewItem row = menu.Find("Canvas/Mods/List").GetComponentsInChildren<ModPreviewItem>().Single(r => StrategyKit.Get<TMPro.TMP_Text>(r, "modName").text == "Future");
        Assert.False(StrategyKit.Get<UnityEngine.UI.Toggle>(row, "activateModToggle").gameObject.activeSelf);
        Assert.True(StrategyKit.Get<GameObject>(row, "errorIcon").activeSelf);

        ModManager.SetModSelectedForNextNewSession("future", true);
        menu.Run("click Canvas/New game", "frames 2");
        Assert.Empty(GameManager.Instance.gameSession.ActiveMods);
        ModManager.SetSelectedModsForNextNewSession(null);
    }

    // A modded save loads while its mod can be found (the cache, else the installed archive with the
    // same content), and is refused once the mod is gone.
    [Fact]
    public void ModdedSaveNeedsItsMod()
    {
        Host menu = new Host("StrategyMenu");
        ModManager.SetModSelectedForNextNewSession(StrategyExampleMod.ModId, true);
        menu.Run("click Canvas/New game", "frames 2");
        ModManager.SetSelectedModsForNextNewSession(null);
        SaveArchiveStorage.FlushPendingSaves();
        string profile = MainMenuManager.currentProfile.ProfileId;
        File.Delete(GameManager.Instance.gameSession.ActiveMods[0].cachedArchivePath);
        Assert.True(SaveArchiveStorage.GetSaveDescriptorsForProfile(profile)[0].IsLoadable);

        File.Delete(Path.Combine(menu.DataDir, "Mods", "book.zip"));
        Directory.Delete(Path.Combine(menu.DataDir, "ModCache"), true);
        SaveGameDescriptor save = SaveArchiveStorage.GetSaveDescriptorsForProfile(profile)[0];
        Assert.Equal(SaveGameAvailabilityError.AdditionalContentLost, save.Error);
        Assert.False(save.IsLoadable);
    }

    // A mod's texts follow the chosen language; a text the mod gives only in English stays English.
    [Fact]
    public void ModTextsFollowTheLanguage()
    {
        Host menu = new Host("StrategyMenu");
        ModManager.SetModSelectedForNextNewSession(StrategyExampleMod.ModId, true);
        menu.Run("click Canvas/Open settings", "click Canvas/Settings/Language/Russian", "frames 2", "click Canvas/New game", "frames 2");
        ModManager.SetSelectedModsForNextNewSession(null);
        UnitInfo info = ResourcesManager.Instance.CreateUnit(ModManager.FormCharacterDefinitionId("book", "hero")).GetUnitInfo();
        Assert.Equal("Переплётчик", info.UnitName);
        Assert.Equal("Binds what was torn.", info.Lore);
    }
}
