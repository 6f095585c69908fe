/*
 * Base for track objects that MusicManager instantiates, starts, stops and sets volume on.
 */
using UnityEngine;

[System.Serializable]
public abstract class MusicTrack : MonoBehaviour
{
    public abstract void PlayMusic(MusicTrackSO clip);
    public abstract void StopMusic(float fadeDuration = 3f);
    public abstract void UpdateVolumeSetting(float outsideVolumeMultiplier);
}
