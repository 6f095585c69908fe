// Stand-in for UnityEngine.UI.VerticalLayoutGroup: a column layout; its preferred size is computed from the active children.
namespace UnityEngine.UI
{
    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        public override float preferredWidth { get { return MaxAcross(0); } }
        public override float preferredHeight { get { return SumAlong(1); } }
    }
}
