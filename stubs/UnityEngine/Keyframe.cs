// Stand-in for UnityEngine.Keyframe: one key of an AnimationCurve (time, value and tangents).
namespace UnityEngine
{
    public struct Keyframe
    {
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;
    }
}
