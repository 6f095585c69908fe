// The strategy scenes' meta layer: on the main menu the mod list (with the example mod
// installed in the Mods folder), the language, the music and its ambience, analytics, the update
// check and the links; on the map the pause screen, the hints, tooltips, dialogs and edge scrolling.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static StrategyKit;

public static class StrategyMeta
{
    public const string NewsLink = "https://example.org/news";

    public static void Menu(MainMenuManager menu, Transform canvas)
    {
        StrategyExampleMod.Install(ModManager.ModsFolderPath);

        ModPreviewItem row;
        using (UnityStub.Engine.Prefabs())
        {
            row = Wire(Add<ModPreviewItem>("Mod"));
            Get<Toggle>(row, "activateModToggle").onValueChanged.AddListener(row.ToggleChanged);
        }
        GameObject mods = Go("Mods", canvas, false);
        Set(menu, "modList", Go("List", mods.transform).transform);
        Set(menu, "modPreviewItemPrefab", row);
        Button("Open mods", canvas, () => { mods.SetActive(true); menu.ShowMods(); });
        Button("Close mods", mods.transform, () => mods.SetActive(false));

        // The language page of the settings: English and Russian, the locales the game's texts have.
        if (UnityStub.LocalizationStore.LocaleCodes.Count < 2) UnityStub.LocalizationStore.SetLocales("en", "ru");
        if (LocalizationManager.Instance == null) Add<LocalizationManager>("LocalizationManager");
        LanguageSelector language = Add<LanguageSelector>("Language", canvas.Find("Settings"));
        string[] languages = { "English", "Russian" };
        for (int i = 0; i < languages.Length; i++)
        {
            int index = i;
            Button(languages[i], language.transform, () => { language.ChangeLocale(index); LocalizationManager.Instance.ChangeLanguage(index); });
        }

        // Analytics (the stand-in records in memory), with the privacy buttons of the settings; the
        // update check at start (its request fails without a network and is only logged); the news link.
        Add<AnalyticsManager>("AnalyticsManager");
        GameObject privacy = Go("Privacy", canvas.Find("Settings"));
        Button("Stop analytics", privacy.transform, () => AnalyticsManager.Instance.StopAnalyticsDataCollection());
        Button("Delete analytics data", privacy.transform, () => AnalyticsManager.Instance.DeleteAnalyticsDataCollection());
        Add<VersionChecker>("VersionChecker");
        WebLinkOpener news = Set(Add<WebLinkOpener>("News", canvas), "link", NewsLink);
        Button("Open", news.transform, news.OpenLink);

        AmbiencePlayer ambience = Add<AmbiencePlayer>("Ambience", canvas);
        Button("Play ambience", ambience.transform, ambience.PlayAmbience);
        Button("Stop ambience", ambience.transform, ambience.StopAmbience);
    }

    // The music of both scenes: two menu themes (2 s, with an end stinger), one track for
    // each other list, and the ticking-clock ambience (a main loop and one layer).
    public static void Music(MusicManager music)
    {
        SimpleMusicTrack simple;
        LayeredAmbience layered;
        using (UnityStub.Engine.Prefabs())
        {
            simple = Add<SimpleMusicTrack>("Music track");
            layered = Add<LayeredAmbience>("Ambience track");
        }
        Set(music, "sharedAudioSource", music.gameObject.AddComponent<AudioSource>());
        music.mainMenuMusic = new List<MusicTrackSO> { Track(simple, "Menu theme A", 2f, Clip("Menu sting", 0.5f)), Track(simple, "Menu theme B", 2f, Clip("Menu sting", 0.5f)) };
        music.gamePeaceMusic = new List<MusicTrackSO> { Track(simple, "Peace theme", 60f, null) };
        music.battleMusic = new List<MusicTrackSO> { Track(simple, "Battle theme", 60f, null) };
        music.idleMusic = new List<MusicTrackSO> { Track(simple, "Idle theme", 60f, null) };
        music.gameLostMusic = new List<MusicTrackSO> { Track(simple, "Lost theme", 60f, null) };
        LayeredAmbienceMusicSO clock = ScriptableObject.CreateInstance<LayeredAmbienceMusicSO>();
        clock.name = "Ticking clock";
        Set(clock, "musicTrackPrefab", layered);
        Set(clock, "mainAudioClip", Clip("Clock", 8f));
        Set(clock, "maxRandomTime", 1f);
        Set(clock, "layerAudioClips", new List<AudioClip> { Clip("Clock bells", 8f) });
        music.menuAmbienceTickingClockMusic = new List<MusicTrackSO> { clock };
    }

    static SimpleMusicTrackSO Track(SimpleMusicTrack prefab, string name, float seconds, AudioClip stinger)
    {
        SimpleMusicTrackSO track = ScriptableObject.CreateInstance<SimpleMusicTrackSO>();
        track.name = name;
        Set(track, "musicTrackPrefab", prefab);
        Set(track, "audioClip", Clip(name, seconds));
        Set(track, "endStingerAudioClip", stinger);
        return track;
    }

    static AudioClip Clip(string name, float seconds)
    {
        return AudioClip.Create(name, (int)(seconds * 1000), 1, 1000, false);
    }

    // The map's overlay (a screen canvas; x, y from the screen centre): the gold counter with its
    // tooltip, a holdable card, the left and right screen edges that scroll the camera, the first-message
    // hint, the pause screen with the session name, a journal window and a "quit?" box opened from prefabs.
    public static void Map(GameManager gameManager)
    {
        new GameObject("Persistent Audio Source").AddComponent<AudioSource>();
        GameObject overlay = new GameObject("Overlay", typeof(RectTransform), typeof(Canvas));
        overlay.SetActive(false);
        Transform root = overlay.transform;

        Tooltip tooltip = Ui<Tooltip>("Tooltip", root, 0, 0, 200, 60);
        tooltip.gameObject.AddComponent<CanvasGroup>();
        Set(tooltip, "rectTransform", tooltip.transform);
        Set(tooltip, "canvasRectTransform", root);
        Set(tooltip, "canvas", overlay.GetComponent<Canvas>());
        Set(tooltip, "layoutElement", tooltip.gameObject.AddComponent<LayoutElement>());
        Set(tooltip, "headerText", Text("Header", tooltip.transform));
        Set(tooltip, "contentText", Text("Content", tooltip.transform));
        Add<TooltipManager>("TooltipManager", root);
        Set(root.Find("TooltipManager").GetComponent<TooltipManager>(), "standartTooltip", tooltip);

        TooltipTriggerSimpleString gold = Ui<TooltipTriggerSimpleString>("Gold", root, -800, 400, 100, 100);
        gold.Initialize("Gold", "Pays for units and healing.");
        Set(gold, "delay", 0.5f);

        Set(Ui<Holdable>("Card", root, -800, 200, 100, 140), "holdDuration", 0.5f);

        CameraController camera = Get<CameraController>(gameManager, "cameraController");
        Edge("Right edge", root, 935, camera.ScrollRight);
        Edge("Left edge", root, -935, camera.ScrollLeft);

        GameObject hint = Go("Hint", root);
        LittleHintKiller killer = Add<LittleHintKiller>("Got it", hint.transform);
        Set(killer, "hintToDisable", hint);
        Set(killer, "instruction", E_IngameInstruction.mapFirstMessage);
        Button("Got it", killer.transform, killer.Run);

        StandartWindow pause = Add<StandartWindow>("Pause", root, false);
        Set(pause.gameObject.AddComponent<FileSaveExtractor>(), "sessionNamePauseUI", Text("Session name", pause.transform));
        CanvasGroupAppearance fade = pause.gameObject.AddComponent<CanvasGroupAppearance>();
        Set(fade, "canvasGroup", pause.gameObject.AddComponent<CanvasGroup>());
        Button("Close", pause.transform, pause.CloseRequest);
        Button open = Ui<Button>("Open pause", root, 800, 450, 160, 60);
        open.onClick.AddListener(pause.Open);
        Set(open.gameObject.AddComponent<ClickableSound>(), "audioClips", new List<AudioClip> { Clip("Click", 0.1f) });
        FancyButtonEffect fancy = open.gameObject.AddComponent<FancyButtonEffect>();
        Set(fancy, "backgroundImage", Ui<Image>("Glow", open.transform, 0, 0, 160, 60).rectTransform);
        ButtonHoverEffect hover = Ui<ButtonHoverEffect>("Journal button", root, 800, 350, 160, 60);
        Set(hover, "backgroundRect", Ui<Image>("Background", hover.transform, 0, 0, 160, 60).rectTransform);
        Set(hover, "contentRect", Ui<Image>("Content", hover.transform, 0, 0, 160, 60).rectTransform);

        StandartWindow journal;
        ConfirmBox quit;
        using (UnityStub.Engine.Prefabs())
        {
            journal = Set(Add<StandartWindow>("Journal"), "destroyOnClose", true);
            Button("Close", journal.transform, journal.CloseRequest);
            quit = Wire(Add<ConfirmBox>("Quit box"), "standartWindow");
            Set(quit, "standartWindow", Set(quit.gameObject.AddComponent<StandartWindow>(), "destroyOnClose", true));
            Button("Confirm", quit.transform, quit.Confirm);
            Button("Cancel", quit.transform, quit.Cancel);
        }
        Set(hover.gameObject.AddComponent<PrefabWindowOpener>(), "standartWindowToOpen", journal);
        Button("Open journal", hover.transform, hover.GetComponent<PrefabWindowOpener>().Open);
        UIPrefabOpener ask = Add<UIPrefabOpener>("Quit", root);
        Set(ask, "standartWindowToOpen", quit.gameObject);
        Button("Ask", ask.transform, ask.Open);
        overlay.SetActive(true);
    }

    // A screen edge: while the pointer rests on it, its virtual button scrolls the camera.
    static void Edge(string name, Transform root, float x, UnityEngine.Events.UnityAction scroll)
    {
        ScreenSideCameraMover edge = Ui<ScreenSideCameraMover>(name, root, x, 0, 50, 1080);
        VirtualInputButton button = edge.gameObject.AddComponent<VirtualInputButton>();
        button.inputRecieved.AddListener(scroll);
        Set(edge, "virtualInputButton", button);
    }

    // A UI element with a raycast target, its rect at x, y from the parent's centre.
    static T Ui<T>(string name, Transform parent, float x, float y, float width, float height) where T : Component
    {
        Image image = Add<Image>(name, parent);
        image.rectTransform.anchoredPosition = new Vector2(x, y);
        image.rectTransform.sizeDelta = new Vector2(width, height);
        return typeof(T) == typeof(Image) ? (T)(Component)image : image.gameObject.AddComponent<T>();
    }
}
