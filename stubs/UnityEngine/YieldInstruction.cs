// Stand-in for UnityEngine.YieldInstruction: base of the objects a coroutine may yield.
namespace UnityEngine
{
    public class YieldInstruction { }
}
