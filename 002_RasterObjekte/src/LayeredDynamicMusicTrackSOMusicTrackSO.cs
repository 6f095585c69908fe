/*
 * Music track asset type that adds nothing beyond the base track prefab.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "LayeredDynamicMusicTrackSO", menuName = "Music/Layered Dynamic Music Track", order = 51)]
public class LayeredDynamicMusicTrackSOMusicTrackSO : MusicTrackSO
{
}
