/*
 * Plays one clip once on an AudioSource added to its GameObject. An Invoke timed to the clip
 * length reports the end to MusicManager, which starts the next playlist track, and this object
 * destroys itself; StopMusic instead cancels that timer, plays the optional end stinger and fades
 * out before destroying.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class SimpleMusicTrack : MusicTrack
{
    [SerializeField] SimpleMusicTrackSO musicTrackData;
    [SerializeField] AudioSource currentAudioSource;

    private Coroutine fadeOutCoroutine;

    public override void PlayMusic(MusicTrackSO musicTrackData)
    {
        this.musicTrackData = musicTrackData as SimpleMusicTrackSO;

        currentAudioSource = gameObject.AddComponent<AudioSource>();
        currentAudioSource.clip = this.musicTrackData.AudioClip;


        MusicManager.Instance.UpdateVolumeSetting();

        currentAudioSource.Play();
        // The clip is not looped, so its length marks when it finishes.
        Invoke("MusicTrackEnded", this.musicTrackData.AudioClip.length);
    }

    void MusicTrackEnded()
    {
        Debug.Log("Music track ended by itself");
        MusicManager.Instance.PlayNextTrack();
        currentAudioSource.Stop();

        Destroy(gameObject);
    }

    public override void StopMusic(float fadeDuration = 3f)
    {
        // A second stop during a fade is ignored, so the fade isn't restarted.
        if (fadeOutCoroutine != null) return;

        // The pending end callback is cancelled too, so a stopped track never starts the next one.
        StopAllCoroutines();
        CancelInvoke("MusicTrackEnded");
        PlayEndStinger();
        fadeOutCoroutine = StartCoroutine(FadeOutAndStop(currentAudioSource, fadeDuration));
    }

    void PlayEndStinger()
    {
        if (musicTrackData.EndStingerAudioClip != null)
        {
            MusicManager.Instance.PlayStinger(musicTrackData.EndStingerAudioClip);
        }
    }

    IEnumerator FadeOutAndStop(AudioSource audioSource, float duration)
    {
        float startVolume = audioSource.volume;
        float time = 0f;

        while (time < duration)
        {
            // Unscaled time lets the fade finish while the game's time scale is 0. E.g. duration 3
            // from volume 0.6 reaches 0.3 after 1.5 s; a duration of 0 stops at once.
            time += Time.unscaledDeltaTime;
            audioSource.volume = Mathf.Lerp(startVolume, 0f, time / duration);
            yield return null;
        }

        audioSource.Stop();
        Destroy(gameObject);
    }

    public override void UpdateVolumeSetting(float outsideVolumeMultiplier)
    {
        if (currentAudioSource != null)
        {
            currentAudioSource.volume = outsideVolumeMultiplier;
        }
    }

}
