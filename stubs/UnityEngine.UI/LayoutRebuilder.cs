// Stand-in for UnityEngine.UI.LayoutRebuilder: layout rebuild requests; sizes and positions stay as set, so a rebuild changes nothing.
namespace UnityEngine.UI
{
    public class LayoutRebuilder
    {
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
    }
}
