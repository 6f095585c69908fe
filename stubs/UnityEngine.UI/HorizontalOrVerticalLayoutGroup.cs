// Stand-in for UnityEngine.UI.HorizontalOrVerticalLayoutGroup: spacing and child-control settings of a row or column layout.
namespace UnityEngine.UI
{
    /// <summary>
    /// Unlike Unity's layout math, padding and child scale never enter the sizes these helpers add
    /// up.
    /// </summary>
    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        [SerializeField] protected float m_Spacing;
        [SerializeField] protected bool m_ChildForceExpandWidth = true;
        [SerializeField] protected bool m_ChildForceExpandHeight = true;
        [SerializeField] protected bool m_ChildControlWidth = true;
        [SerializeField] protected bool m_ChildControlHeight = true;
        [SerializeField] protected bool m_ReverseArrangement;

        public bool reverseArrangement { get { return m_ReverseArrangement; } set { m_ReverseArrangement = value; } }

        /// <summary>A child's size along an axis: its preferred size when the group controls it, otherwise its rect.</summary>
        protected float ChildSize(RectTransform child, int axis)
        {
            bool controlled = axis == 0 ? m_ChildControlWidth : m_ChildControlHeight;
            return controlled ? LayoutUtility.GetPreferredSize(child, axis) : child.rect.size[axis];
        }

        protected float SumAlong(int axis)
        {
            float total = 0f;
            int n = 0;
            foreach (RectTransform child in rectChildren)
            {
                total += ChildSize(child, axis);
                n++;
            }
            return n > 1 ? total + m_Spacing * (n - 1) : total;
        }

        protected float MaxAcross(int axis)
        {
            float best = 0f;
            foreach (RectTransform child in rectChildren) best = Mathf.Max(best, ChildSize(child, axis));
            return best;
        }
    }
}
