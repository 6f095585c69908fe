// Strategy game: a new profile's settings (full volumes, the four AI providers with the
// proxy chosen), the music volume slider reaching the playing music, and the language chosen in the
// settings, kept in the profiles file and chosen again by the next start.
using UnityEngine.Localization.Settings;
using Xunit;

public class StrategySettingsTests
{
    [Fact]
    public void VolumesAIDefaultsAndLanguage()
    {
        Host menu = new Host("StrategyMenu");
        menu.Run("frames 1", "click Canvas/Open settings");
        Settings settings = MainMenuManager.currentProfile.settings;
        Assert.Equal(1f, settings.audioSettings.soundsVolume);
        Assert.Equal(4, settings.AISettings.aiAPIHandlers.Count);
        Assert.IsType<GeminiAIAPIHandlerProxy>(settings.AISettings.GetCurrentAIAPIHandler());
        Assert.True(menu.Find("Canvas/Settings/AI/Providers/Gemini proxy page").activeSelf);

        menu.Run("set \"Canvas/Settings/Sound/music volume\" 0.4", "click Canvas/Settings/Language/Russian", "frames 2");
        Assert.Equal("40", menu.Get<TMPro.TMP_Text>("Canvas/Settings/Sound/music volume value").text);
        Assert.Equal(0.4f, menu.Find("MusicManager/Music track(Clone)").GetComponent<UnityEngine.AudioSource>().volume);
        Assert.Equal("ru", LocalizationSettings.SelectedLocale.Identifier.Code);
        Assert.Equal(E_Language.Russian, LocalizationManager.Instance.CurrentLanguage);

        menu.Run("click Canvas/Settings/Close settings");
        new Host("StrategyMenu", menu.DataDir).Run("frames 1");
        Assert.Equal(E_Language.Russian, MainMenuManager.saveData.language);
        Assert.Equal("ru", LocalizationSettings.SelectedLocale.Identifier.Code);
        Assert.Equal(E_Language.Russian, LocalizationManager.Instance.CurrentLanguage);
        Assert.Equal(0.4f, MainMenuManager.currentProfile.settings.audioSettings.musicVolume);
    }
}
