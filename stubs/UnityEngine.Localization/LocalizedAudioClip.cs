// Stand-in for UnityEngine.Localization.LocalizedAudioClip: a localized sound clip reference.
using System;

namespace UnityEngine.Localization
{
    [Serializable]
    public class LocalizedAudioClip : LocalizedAsset<AudioClip> { }
}
