/*
 * Plays queued subtitle lines one at a time in a coroutine. Each PlaySubtitle call wraps its
 * arguments in a request, enqueues it, and starts the coroutine only when none is running, so the
 * isPlaying flag keeps a single player draining the shared queue. For each request the panel,
 * speaker, text and icon are filled in, and its clip, if any, plays at the profile's dialog
 * volume. After the wait the panel hides and the request's finished event fires. The caller gets
 * that event back at once.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Shows spoken lines one after another: speaker, text and icon, with the voice clip if there is
/// one. Each request returns an event that fires when its line has finished.
/// </summary>
public class SubtitlesManager : MonoBehaviour
{
    public static SubtitlesManager Instance { get; private set; }

    [SerializeField] private GameObject subtitlesPanel;
    [SerializeField] private TMP_Text speakerText;
    [SerializeField] private TMP_Text subtitleText;
    [SerializeField] private Image speakerIcon;
    [SerializeField] private AudioSource audioSource;

    private class SubtitleRequest
    {
        public string speaker;
        public string text;
        public Sprite icon;
        public float seconds;
        public AudioClip clip;
        public UnityEvent finished = new UnityEvent();
    }

    private readonly Queue<SubtitleRequest> requests = new Queue<SubtitleRequest>();
    private bool isPlaying;

    private void Awake()
    {
        // Overwrites any earlier instance, so the last one awake is the one reachable.
        Instance = this;
    }

    public UnityEvent PlaySubtitle(string speaker, string text, Sprite icon, float seconds)
    {
        return Enqueue(new SubtitleRequest { speaker = speaker, text = text, icon = icon, seconds = seconds });
    }

    /// <summary>
    /// The line lasts as long as the clip.
    /// </summary>
    public UnityEvent PlaySubtitle(string speaker, string text, Sprite icon, AudioClip clip)
    {
        // A null clip gives 0 seconds, which the wait raises to 0.01 s, so the line only flashes.
        return Enqueue(new SubtitleRequest { speaker = speaker, text = text, icon = icon, seconds = clip != null ? clip.length : 0, clip = clip });
    }

    private UnityEvent Enqueue(SubtitleRequest request)
    {
        requests.Enqueue(request);
        // Requests added while the coroutine runs are picked up by its while loop, so no second
        // coroutine starts.
        if (!isPlaying)
        {
            StartCoroutine(PlayQueue());
        }
        // Returned before the line plays, so listeners added now still hear it finish.
        return request.finished;
    }

    private IEnumerator PlayQueue()
    {
        isPlaying = true;
        while (requests.Count > 0)
        {
            SubtitleRequest request = requests.Dequeue();
            if (subtitlesPanel != null) subtitlesPanel.SetActive(true);
            if (speakerText != null) speakerText.text = request.speaker;
            if (subtitleText != null) subtitleText.text = request.text;
            if (speakerIcon != null)
            {
                speakerIcon.sprite = request.icon;
                // A null icon hides the image instead of showing an empty sprite.
                speakerIcon.gameObject.SetActive(request.icon != null);
            }
            if (request.clip != null && audioSource != null)
            {
                audioSource.clip = request.clip;
                // Falls back to full volume when no profile is loaded.
                audioSource.volume = MainMenuManager.currentProfile != null ? MainMenuManager.currentProfile.settings.audioSettings.dialogsVolume : 1f;
                audioSource.Play();
            }
            // Clip lines wait exactly the clip length; seconds of 0 or -3 still wait 0.01 s, about
            // one frame.
            yield return new WaitForSeconds(Mathf.Max(request.seconds, 0.01f));
            if (subtitlesPanel != null) subtitlesPanel.SetActive(false);
            request.finished.Invoke();
        }
        // Cleared only once the queue is empty; the next Enqueue then starts a new coroutine.
        isPlaying = false;
    }
}
