// The strategy game's main menu: the profiles (MainMenuManager), the settings window with the volume
// sliders and the AI provider tabs, the AI service (APIManager with its error popup) and "New game".
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static StrategyKit;

/// <summary>
/// Builds the StrategyMenu scene from code; the Scene attribute ties Build to that scene name, and
/// every object it needs is created and wired here in order.
/// </summary>
public static class StrategyMenuScene
{
    /// <summary>
    /// Labels of the AI provider tabs, in tab order; BuildAITab makes one button and one page for
    /// each, so index 1 is "Gemini" both for SelectTab and for the pages list.
    /// </summary>
    public static readonly string[] ProviderTabs = { "Not selected", "Gemini", "OpenAI-like", "Gemini proxy" };

    [Scene("StrategyMenu")]
    static void Build()
    {
        MainMenuManager menu = Add<MainMenuManager>("MainMenuManager");
        StrategyAIService.PointOpenAILikeHandlerAt();
        StrategyMeta.Music(Add<MusicManager>("MusicManager"));

        // The API manager is switched on only after its errorMessage and errorText fields are set,
        // so anything it does on activation already finds them.
        APIManager api = Add<APIManager>("APIManager", null, false);
        GameObject canvas = Go("Canvas");
        Add<UnityEngine.EventSystems.EventSystem>("EventSystem");
        GameObject errorMessage = Go("AI error", canvas.transform, false);
        Set(api, "errorMessage", errorMessage);
        Set(api, "errorText", Text("Text", errorMessage.transform));
        api.gameObject.SetActive(true);

        Button("New game", canvas.transform, menu.NewGame);

        GameObject settings = Go("Settings", canvas.transform, false);
        // Opening and closing the settings only toggle the Settings object's active state; the
        // sound, AI and tutorial tabs below are built as its children.
        Button("Open settings", canvas.transform, () => settings.SetActive(true));
        Button("Close settings", settings.transform, () => settings.SetActive(false));
        BuildSoundTab(settings.transform);
        BuildAITab(settings.transform);
        StrategyStory.BuildMenu(settings.transform);
        // Menu looks up the canvas child named "Settings" for its language and privacy pages, so
        // it has to run after the Settings object exists.
        StrategyMeta.Menu(menu, canvas.transform);
    }

    static void BuildSoundTab(Transform parent)
    {
        SoundSettingsTab tab = Add<SoundSettingsTab>("Sound", parent, false);
        // Field names are built from the kind, so "music" fills musicVolumeSlider and
        // musicVolumeValueText; renaming a tab field breaks only this string.
        foreach (string kind in new[] { "sounds", "dialogs", "music" })
        {
            Slider slider = Add<Slider>(kind + " volume", tab.transform);
            // Each volume slider runs from 0 to 1.
            slider.minValue = 0f;
            slider.maxValue = 1f;
            Set(tab, kind + "VolumeSlider", slider);
            Set(tab, kind + "VolumeValueText", Text(kind + " volume value", tab.transform));
        }
        tab.gameObject.SetActive(true);
    }

    static void BuildAITab(Transform parent)
    {
        AISettingsTab tab = Add<AISettingsTab>("AI", parent, false);
        TabGroup tabs = Add<TabGroup>("Providers", tab.transform);
        List<GameObject> pages = new List<GameObject>();
        for (int i = 0; i < ProviderTabs.Length; i++)
        {
            // The loop variable is copied so each button's lambda keeps its own index; without the
            // copy every button would select tab 4, the value i ends at.
            int index = i;
            Button(ProviderTabs[i], tabs.transform, () => tabs.SelectTab(index));
            pages.Add(Go(ProviderTabs[i] + " page", tabs.transform, false));
        }
        // The pages list is in the same order as the buttons, so tab index and page index match.
        Set(tabs, "tabPages", pages);
        StrategyAISettings.Build(tab, pages);
        // Selecting a tab also notifies the AI settings tab of the new provider.
        tabs.tabSelected.AddListener(tab.AIAPIProviderChanged);
        Set(tab, "tabGroup", tabs);
        tab.gameObject.SetActive(true);
    }
}
