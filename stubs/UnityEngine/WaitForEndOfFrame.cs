// Stand-in for UnityEngine.WaitForEndOfFrame: resume at the end of the frame.
namespace UnityEngine
{
    public sealed class WaitForEndOfFrame : YieldInstruction { }
}
