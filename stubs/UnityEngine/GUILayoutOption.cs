// Stand-in for UnityEngine.GUILayoutOption: a size hint for an IMGUI layout control; kept, not applied.
namespace UnityEngine
{
    public sealed class GUILayoutOption
    {
        internal GUILayoutOption() { }
    }
}
