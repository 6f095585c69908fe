// Strategy game: the AI provider is picked in the settings, its key entered (kept out of
// the saved profile when the toggle says so), and the onboarding's continue button waits for a ready AI.
using System.IO;
using Xunit;

public class StrategyAISettingsTests
{
    const string Tab = "Canvas/Settings/AI";

    [Fact]
    public void ProviderAndKeyAreChosenAndTheKeyStaysOutOfTheSave()
    {
        Host host = new Host("StrategyMenu");
        UnityEngine.UI.Button next = host.Get<UnityEngine.UI.Button>(Tab + "/Continue");
        host.Run("click Canvas/Open settings", "click " + Tab + "/Providers/Gemini");
        Assert.Equal("YOUR_GEMINI_API_KEY", host.Get<TMPro.TMP_InputField>(Tab + "/Providers/Gemini page/API key").text);
        host.Run("set \"" + Tab + "/Providers/Gemini page/API key\" \"\"");
        Assert.Equal(1, MainMenuManager.currentProfile.settings.AISettings.SelectedAIAPIHandler);
        Assert.False(next.interactable);

        host.Run("set \"" + Tab + "/Providers/Gemini page/Keep key in save\" false", "set \"" + Tab + "/Providers/Gemini page/API key\" my-secret-key",
            "click Canvas/Settings/Close settings");
        Assert.True(next.interactable);
        Assert.Equal("my-secret-key", MainMenuManager.currentProfile.settings.AISettings.GetCurrentAIAPIHandler().ApiKey);
        string saved = File.ReadAllText(ProfileStorage.ProfilesFilePath);
        Assert.DoesNotContain("my-secret-key", saved);
        Assert.Contains(StrategyAIService.Server.BaseUrl, saved);

        // The next start reads the profile: Gemini without a key; the AI is not ready until one is typed.
        host = new Host("StrategyMenu", host.DataDir);
        host.Run("click Canvas/Open settings");
        Assert.False(host.Find(Tab + "/AI ready").activeSelf);
        Assert.True(host.Find(Tab + "/AI not ready").activeSelf);
        host.Run("click " + Tab + "/Providers/Not selected");
        Assert.True(host.Get<UnityEngine.UI.Button>(Tab + "/Continue").interactable);
    }
}
