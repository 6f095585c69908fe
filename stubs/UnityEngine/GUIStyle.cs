// Stand-in for UnityEngine.GUIStyle: the look of an IMGUI control; nothing is drawn, so it only exists to be passed along.
using System;

namespace UnityEngine
{
    [Serializable]
    public sealed class GUIStyle
    {
        public GUIStyle() { }
    }
}
