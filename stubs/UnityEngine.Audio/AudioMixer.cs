// Stand-in for UnityEngine.Audio.AudioMixer: present so `using UnityEngine.Audio;` resolves; the scripts call none of its members.
namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
    }
}
