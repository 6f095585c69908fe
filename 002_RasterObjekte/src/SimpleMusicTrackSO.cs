/*
 * Music track asset holding a main clip and a separate end stinger clip, both exposed read-only.
 */
using UnityEngine;



[CreateAssetMenu(fileName = "SimpleMusicTrackSO", menuName = "Music/Simple Music Track", order = 51)]
public class SimpleMusicTrackSO : MusicTrackSO
{
    [SerializeField] AudioClip audioClip;
    [SerializeField] AudioClip endStingerAudioClip;
    public AudioClip AudioClip { get => audioClip; }
    public AudioClip EndStingerAudioClip { get => endStingerAudioClip; }
}
