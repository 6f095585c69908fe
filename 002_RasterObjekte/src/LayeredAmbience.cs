/*
 * Plays a looping ambience made of one main clip plus any number of layer clips, each on its own
 * AudioSource added to this track's GameObject. MusicManager instantiates the track and calls
 * PlayMusic, pushes volume through UpdateVolumeSetting, and StopMusic ends every source and
 * destroys the object.
 */
using UnityEngine;
using System.Collections.Generic;

public class LayeredAmbience : MusicTrack
{
    [SerializeField] LayeredAmbienceMusicSO musicTrackData;
    [SerializeField] AudioSource mainAudioSource;
    [SerializeField] List<AudioSource> additionalAudioSources = new List<AudioSource>();

    public override void PlayMusic(MusicTrackSO musicTrackData)
    {
        this.musicTrackData = musicTrackData as LayeredAmbienceMusicSO;

        mainAudioSource = gameObject.AddComponent<AudioSource>();
        mainAudioSource.clip = this.musicTrackData.MainAudioClip;
        mainAudioSource.loop = true;
        for (int i = 0; i < this.musicTrackData.LayerAudioClips.Count; i++)
        {
            AudioSource aSource = gameObject.AddComponent<AudioSource>();
            aSource.clip = this.musicTrackData.LayerAudioClips[i];
            aSource.loop = true;

            additionalAudioSources.Add(aSource);
        }

        // The manager has already stored this track as current, so this call sets the new sources'
        // volume before they start.
        MusicManager.Instance.UpdateVolumeSetting();

        // Only the main source starts at a random offset, capped by its clip length: MaxRandomTime
        // 20 and a 12 s clip give a start between 0 and 12 s, while layers start at 0.
        float clampedRandom = Mathf.Min(this.musicTrackData.MaxRandomTime, mainAudioSource.clip.length);
        mainAudioSource.time = Random.Range(0, clampedRandom);
        mainAudioSource.Play();
        foreach (AudioSource item in additionalAudioSources)
        {
            item.Play();
        }
    }

    public override void StopMusic(float fadeDuration = 3f)
    {
        // Stops at once; fadeDuration is not used here.
        mainAudioSource.Stop();
        if (additionalAudioSources != null)
        {
            foreach (AudioSource item in additionalAudioSources)
            {
                item.Stop();
            }
        }
        Destroy(gameObject);
    }

    public override void UpdateVolumeSetting(float outsideVolumeMultiplier)
    {
        if (mainAudioSource != null)
        {
            mainAudioSource.volume = outsideVolumeMultiplier;
        }
        if (additionalAudioSources != null)
        {
            foreach (AudioSource item in additionalAudioSources)
            {
                item.volume = outsideVolumeMultiplier;
            }
        }
    }
}
