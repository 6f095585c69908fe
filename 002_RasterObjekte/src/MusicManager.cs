/*
 * Persistent music singleton. Each request picks a MusicTrackSO at random from a playlist,
 * instantiates its prefab as a child and keeps it as the one current MusicTrack; track objects
 * call back here for volume and, when a clip ends, for the next track. Ambience requests remember
 * the current playlist reference, and RequestStopAmbienceMusic starts it again. Volume is the
 * profile's music volume times FocusVolume.
 */
using System.Collections.Generic;
using UnityEngine;

public class MusicManager : MonoBehaviour
{
    public static MusicManager Instance { get; private set; }

    [Header("Main Music")]
    [SerializeField] public List<MusicTrackSO> mainMenuMusic;

    [SerializeField] public List<MusicTrackSO> gamePeaceMusic;

    [SerializeField] public List<MusicTrackSO> battleMusic;

    [Header("Overlap Music")]
    [SerializeField] public List<MusicTrackSO> idleMusic;

    [SerializeField] public List<MusicTrackSO> menuAmbienceTickingClockMusic;

    [Header("Special Events Music")]
    [SerializeField] public List<MusicTrackSO> gameLostMusic;

    [Header("Refs")]
    [SerializeField] AudioSource sharedAudioSource;

    [Header("Outside Volume Multipliers")]
    [SerializeField] float focusVolume = 1;

    /// <summary>
    /// The setter reapplies volume to the current track at once.
    /// </summary>
    public float FocusVolume { get => focusVolume; set { focusVolume = value; UpdateVolumeSetting(); } }

    [Header("Current State")]
    [SerializeField] MusicTrack currentMusicTrack;
    [SerializeField] public List<MusicTrackSO> currentMusicPlaylist;
    /// <summary>
    /// -1 means no previous pick, so SelectNextTrack accepts any index.
    /// </summary>
    [SerializeField] int lastPlayingIndex = -1;
    [SerializeField] int currentIntensity;

    [Space]
    [SerializeField] MusicTrack currentAmbienceMusicTrack;
    [SerializeField] public List<MusicTrackSO> currentMusicPlaylistPaused;

    public void RequestMusic(List<MusicTrackSO> musicToChooseFrom)
    {
        // RequestStopMusic also clears any paused playlist, so a later ambience stop won't bring
        // an older playlist back.
        RequestStopMusic(3);

        MusicTrackSO selectedMusicData = SelectRandomMusic(musicToChooseFrom);
        PlayMusic(selectedMusicData, musicToChooseFrom);
    }

    public void RequestAmbienceMusic(List<MusicTrackSO> musicToChooseFrom)
    {
        // Compared by reference: only the same list object counts as already playing.
        if (currentMusicPlaylist == musicToChooseFrom)
        {
            Debug.Log($"Амбиент уже играет");
            return;
        }

        if (currentMusicTrack != null)
        {
            // Remembered so RequestStopAmbienceMusic can restart this playlist.
            currentMusicPlaylistPaused = currentMusicPlaylist;

            currentMusicTrack.StopMusic(3);
            currentMusicTrack = null;
        }

        currentMusicPlaylist = musicToChooseFrom;
        MusicTrackSO selectedMusicData = SelectRandomMusic(musicToChooseFrom);
        // The track is stored before PlayMusic because the track's own start calls
        // UpdateVolumeSetting, which only reaches currentMusicTrack.
        currentMusicTrack = Instantiate(selectedMusicData.MusicTrackPrefab, transform);
        currentMusicTrack.PlayMusic(selectedMusicData);
    }

    private void PlayMusic(MusicTrackSO musicTrackData, List<MusicTrackSO> currentMusicPlaylist)
    {
        // Null data logs an error and starts nothing.
        if (musicTrackData == null)
        {
            Debug.LogError("No music clip provided");
            return;
        }

        this.currentMusicPlaylist = currentMusicPlaylist;
        currentMusicTrack = Instantiate(musicTrackData.MusicTrackPrefab, transform);

        currentMusicTrack.PlayMusic(musicTrackData);
    }



    public void RequestStopMusic(float fadeDuration = 3)
    {
        StopMusic(fadeDuration);
        currentMusicPlaylistPaused = null;
    }

    public void RequestStopAmbienceMusic(float fadeDuration = 3)
    {
        StopMusic(fadeDuration);
        if (currentMusicPlaylistPaused != null)
        {
            // Restarting goes through RequestMusic, so the paused playlist begins again with a new
            // random pick rather than where it stopped.
            RequestMusic(currentMusicPlaylistPaused);
        }
        currentMusicPlaylistPaused = null;
    }

    private void StopMusic(float fadeDuration = 3)
    {
        if (currentMusicTrack != null)
        {
            currentMusicTrack.StopMusic(fadeDuration);
            currentMusicTrack = null;
        }

        lastPlayingIndex = -1;
        currentMusicPlaylist = null;
    }

    public void PlayStinger(AudioClip audioClip)
    {
        // Stingers use the music volume alone, without FocusVolume.
        sharedAudioSource.volume = MainMenuManager.currentProfile.settings.audioSettings.musicVolume;
        sharedAudioSource.PlayOneShot(audioClip);
    }

    private MusicTrackSO SelectRandomMusic(List<MusicTrackSO> musicToChooseFrom)
    {
        if (musicToChooseFrom == null || musicToChooseFrom.Count == 0)
        {
            Debug.LogError("No music data in " + musicToChooseFrom);
            return null;
        }

        // Int Random.Range excludes its upper bound: a list of 4 gives 0 to 3.
        int randomIndex = Random.Range(0, musicToChooseFrom.Count);
        lastPlayingIndex = randomIndex;
        return musicToChooseFrom[randomIndex];
    }


    private MusicTrackSO SelectNextTrack()
    {
        if (currentMusicPlaylist == null || currentMusicPlaylist.Count == 0)
        {
            Debug.LogError("No music clips in currentMusicPlaylist = " + currentMusicPlaylist);
            return null;
        }

        // A single track must be allowed to repeat; with -1 the loop below ends on its first draw.
        if (currentMusicPlaylist.Count == 1)
        {
            lastPlayingIndex = -1;
        }

        int newIndex;

        // Redraws until the index differs from the last one, e.g. last 1 in a list of 3 yields 0
        // or 2.
        do
        {
            newIndex = Random.Range(0, currentMusicPlaylist.Count);
        } while (newIndex == lastPlayingIndex);

        lastPlayingIndex = newIndex;
        return currentMusicPlaylist[newIndex];
    }

    /// <summary>
    /// Keeps the current playlist; SimpleMusicTrack calls this when its clip ends.
    /// </summary>
    public void PlayNextTrack()
    {
        MusicTrackSO selectedMusicData = SelectNextTrack();
        PlayMusic(selectedMusicData, currentMusicPlaylist);
    }

    public void UpdateVolumeSetting()
    {
        if (currentMusicTrack != null)
        {
            // E.g. music volume 0.8 with focus 0.35 gives 0.28.
            currentMusicTrack.UpdateVolumeSetting(MainMenuManager.currentProfile.settings.audioSettings.musicVolume * FocusVolume);
        }
    }

    public void DecreaseFocusVolume()
    {
        // Lowers the music to 35%; TryReturnFocusVolume sets it back to full.
        FocusVolume = 0.35f;
    }
    public void TryReturnFocusVolume()
    {
        FocusVolume = 1f;
    }

    void Awake()
    {
        // The first instance persists across scenes; later copies destroy themselves. Set on waking,
        // so other objects' Start (the main menu's music) finds it.
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    void Update()
    {
    }
}
