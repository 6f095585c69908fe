// Stand-in for UnityEngine.SpringJoint: spring settings kept as state (no joint solving).
namespace UnityEngine
{
    public class SpringJoint : Joint
    {
        public float spring { get; set; } = 10f;
        public float maxDistance { get; set; }
    }
}
