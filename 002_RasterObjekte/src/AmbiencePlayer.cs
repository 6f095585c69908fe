/*
 * Menu ambience control: starts the ticking-clock ambience playlist through MusicManager, and
 * stops it with a three-second fade value.
 */
using UnityEngine;

public class AmbiencePlayer : MonoBehaviour
{
    void Start()
    {

    }

    public void PlayAmbience()
    {
        MusicManager.Instance.RequestAmbienceMusic(MusicManager.Instance.menuAmbienceTickingClockMusic);
    }


    public void StopAmbience()
    {
        MusicManager.Instance.RequestStopAmbienceMusic(3f);
    }
}
