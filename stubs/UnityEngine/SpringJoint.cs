// Stand-in for UnityEngine.SpringJoint: a spring with a damper pulls the bodies together past maxDistance (UnityStub.JointSolver).
namespace UnityEngine
{
    public class SpringJoint : Joint
    {
        public float spring { get; set; } = 10f;
        public float maxDistance { get; set; }
        // Unity's default; the scripts leave it.
        internal float damper = 0.2f;
    }
}
