/*
 * Plays a sequence of character lines after a delay, taken either from a Banter picked at random
 * from banters or from the single banter field. Next walks the current Banter's items by index and
 * plays each one as subtitles, audio, or both. The next call to Next comes from the subtitle
 * callback or from a timed Invoke, forming a chain rather than a loop. When the items run out, or
 * there is nothing to play, FinishBanter raises banterFinished, restores the music focus volume
 * and destroys this GameObject.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat.PersistentVariables;
using UnityEngine.Events;

public class BanterPlayer : MonoBehaviour
{
    [SerializeField] private bool playRandomBanter = true;
    [SerializeField] private float delay = 1;

    [SerializeField] public List<Banter> banters;
    [SerializeField] private Banter banter;

    [SerializeField] private AudioSource audioSource;

    [SerializeField] private bool autoActivate;

    /// <summary>
    /// Starts at -1 so that the first Next call advances to item 0.
    /// </summary>
    private int currentBanterIndex = -1;
    private int maxBanterIndex = -1;

    private Banter currentBanter;

    public UnityEvent banterFinished;

    private void Start()
    {
        if (autoActivate)
        {
            Activate();
        }
    }

    /// <summary>
    /// Makes sure an AudioSource exists, adding one if none was assigned or found, because
    /// PlayAudioOnly uses it without a check.
    /// </summary>
    private void Awake()
    {
        if (audioSource == null)
        {
            audioSource = GetComponent<AudioSource>();
        }

        if (audioSource == null)
        {
            audioSource = gameObject.AddComponent<AudioSource>();
        }
    }

    private void Update()
    {

    }

    /// <summary>
    /// These methods, and Next, are invoked by name, so renaming them breaks the delayed calls.
    /// </summary>
    public void Activate()
    {
        if (playRandomBanter)
        {
            Invoke("PlayBanters", delay);
        }
        else
        {
            Invoke("PlayBanter", delay);
        }
    }

    public void PlayBanter()
    {
        currentBanter = banter;
        Next();
    }

    public void PlayBanters()
    {
        if (banters == null || banters.Count == 0)
        {
            FinishBanter();
            return;
        }

        // Random.Range with int bounds excludes the maximum, so any index from 0 to Count - 1 can
        // be picked.
        currentBanter = banters[UnityEngine.Random.Range(0, banters.Count)];
        Next();
    }

    private void Next()
    {
        if (currentBanter == null || currentBanter.Banters == null || currentBanter.Banters.Count == 0)
        {
            FinishBanter();
            return;
        }

        // Recomputed on each step from the current Banter. With 3 items, indexes 0 to 2 play and
        // the fourth call finishes.
        maxBanterIndex = currentBanter.Banters.Count;

        currentBanterIndex++;

        if (currentBanterIndex >= maxBanterIndex)
        {
            FinishBanter();
            return;
        }

        // Lowers the music focus volume for every line played; FinishBanter pairs this with
        // TryReturnFocusVolume.
        MusicManager.Instance.DecreaseFocusVolume();

        Banter.BanterItem playingItem = currentBanter.Banters[currentBanterIndex];
        // A line whose character is not registered is skipped by calling Next again, since the
        // index has already advanced.
        if (!ResourcesManager.Instance.TryGetUnitInfo(playingItem.character, out UnitInfo playingCharacter))
        {
            Debug.LogWarning($"Skipping banter line because character '{playingItem.character}' is not registered.");
            Next();
            return;
        }

        if (playingItem.runtimeLine.HasRuntimeContent)
        {
            PlayRuntimeLine(playingItem, playingCharacter);
            return;
        }

        PlayBuiltInLine(playingItem, playingCharacter);
    }

    /// <summary>
    /// A subtitle with a clip is timed by the clip, and a subtitle alone uses the holder's
    /// duration. A clip alone goes through PlayAudioOnly, and with neither the player moves
    /// straight to the next line.
    /// </summary>
    private void PlayRuntimeLine(Banter.BanterItem playingItem, UnitInfo playingCharacter)
    {
        LocalizedAudioHolder runtimeLine = playingItem.runtimeLine;
        AudioClip clip = runtimeLine.SelectAudioClip();
        string subtitle = runtimeLine.GetSubtitleText();

        if (!string.IsNullOrEmpty(subtitle))
        {
            UnityEvent subtitle_cb = clip != null
                ? SubtitlesManager.Instance.PlaySubtitle(playingCharacter.UnitName, subtitle, playingCharacter.Icon, clip)
                : SubtitlesManager.Instance.PlaySubtitle(playingCharacter.UnitName, subtitle, playingCharacter.Icon, runtimeLine.GetSubtitleDuration(null));

            subtitle_cb.AddListener(Next);
            return;
        }

        if (clip != null)
        {
            PlayAudioOnly(clip);
            return;
        }

        Next();
    }

    private void PlayBuiltInLine(Banter.BanterItem playingItem, UnitInfo playingCharacter)
    {
        string localizedSubtitle = playingItem.subtitle == null || playingItem.subtitle.IsEmpty
            ? string.Empty
            : playingItem.subtitle.GetLocalizedString();

        AudioClip localizedAudioClip = playingItem.audio == null
            ? null
            : playingItem.audio.LoadAsset();

        if (!string.IsNullOrEmpty(localizedSubtitle))
        {
            // Follows the same order as the runtime path, except that a subtitle without audio
            // lasts a fixed 3 seconds.
            UnityEvent subtitle_cb = localizedAudioClip != null
                ? SubtitlesManager.Instance.PlaySubtitle(playingCharacter.UnitName, localizedSubtitle, playingCharacter.Icon, localizedAudioClip)
                : SubtitlesManager.Instance.PlaySubtitle(playingCharacter.UnitName, localizedSubtitle, playingCharacter.Icon, 3f);

            subtitle_cb.AddListener(Next);
            return;
        }

        if (localizedAudioClip != null)
        {
            PlayAudioOnly(localizedAudioClip);
            return;
        }

        Next();
    }

    /// <summary>
    /// Uses the dialog volume from the current profile. It schedules Next after the clip length,
    /// with at least 0.01 seconds so the delay is always positive.
    /// </summary>
    private void PlayAudioOnly(AudioClip clip)
    {
        audioSource.clip = clip;
        audioSource.volume = MainMenuManager.currentProfile.settings.audioSettings.dialogsVolume;
        audioSource.Play();
        Invoke("Next", Mathf.Max(clip.length, 0.01f));
    }

    private void FinishBanter()
    {
        banterFinished?.Invoke();
        MusicManager.Instance.TryReturnFocusVolume();
        // Destroying the object ends the player, so each instance plays only one banter.
        Destroy(gameObject);
    }
}
