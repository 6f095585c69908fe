// Stand-in for UnityEngine.FixedJoint: its body is carried rigidly by the connected one (UnityStub.JointSolver).
namespace UnityEngine
{
    public class FixedJoint : Joint
    {
    }
}
