// Stand-in for UnityEngine.FixedJoint: a rigid link kept as state (no joint solving).
namespace UnityEngine
{
    public class FixedJoint : Joint
    {
    }
}
