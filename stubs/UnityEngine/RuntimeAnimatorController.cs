// Stand-in for UnityEngine.RuntimeAnimatorController: the controller asset an Animator runs; a named placeholder here.
namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
    }
}
