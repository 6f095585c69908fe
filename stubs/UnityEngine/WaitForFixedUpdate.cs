// Stand-in for UnityEngine.WaitForFixedUpdate: resume after the next fixed step.
namespace UnityEngine
{
    public sealed class WaitForFixedUpdate : YieldInstruction { }
}
