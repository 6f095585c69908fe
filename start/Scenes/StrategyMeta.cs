// The strategy scenes' meta layer (issue 9): on the main menu the mod list (with the example mod
// installed in the Mods folder), the language, the music and its ambience, analytics, the update
// check and the links; on the map the pause screen, the hints, tooltips, dialogs and edge scrolling.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static StrategyKit;

public static class StrategyMeta
{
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
}
