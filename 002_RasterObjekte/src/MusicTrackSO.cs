/*
 * Abstract base for music track assets, holding a read-only reference to a music track prefab.
 */
using UnityEngine;

public abstract class MusicTrackSO : ScriptableObject
{
    [SerializeField] MusicTrack musicTrackPrefab;
    public MusicTrack MusicTrackPrefab { get => musicTrackPrefab; }
}
