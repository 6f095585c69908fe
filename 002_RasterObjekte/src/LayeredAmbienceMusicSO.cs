/*
 * Music track asset made of a main clip, a list of layer clips and a maximum random time that
 * cannot go below zero, all exposed read-only.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "LayeredAmbienceMusicSO", menuName = "Music/Layered Ambience Music", order = 51)]
public class LayeredAmbienceMusicSO : MusicTrackSO
{
    [SerializeField] AudioClip mainAudioClip;
    [SerializeField, Min(0)] float maxRandomTime;
    [SerializeField] List<AudioClip> layerAudioClips;


    public AudioClip MainAudioClip { get => mainAudioClip; }
    public float MaxRandomTime { get => maxRandomTime; }
    public List<AudioClip> LayerAudioClips { get => layerAudioClips; }
}
