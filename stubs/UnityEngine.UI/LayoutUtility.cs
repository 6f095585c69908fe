// Stand-in for UnityEngine.UI.LayoutUtility: reads an element's preferred size from its layout components (the largest wins; a LayoutElement's set value overrides).
namespace UnityEngine.UI
{
    public static class LayoutUtility
    {
        public static float GetPreferredSize(RectTransform rect, int axis)
        {
            return axis == 0 ? GetPreferredWidth(rect) : GetPreferredHeight(rect);
        }

        public static float GetPreferredWidth(RectTransform rect)
        {
            return Get(rect, 0);
        }

        public static float GetPreferredHeight(RectTransform rect)
        {
            return Get(rect, 1);
        }

        /// <summary>
        /// Unlike Unity, layout priorities are not compared and the result is not raised to the
        /// element's minimum size; a set LayoutElement value simply wins.
        /// </summary>
        private static float Get(RectTransform rect, int axis)
        {
            if (rect == null) return 0f;
            float best = 0f;
            foreach (Component c in rect.GetComponents<Component>())
            {
                ILayoutElement e = c as ILayoutElement;
                if (e == null) continue;
                Behaviour b = c as Behaviour;
                if (b != null && !b.isActiveAndEnabled) continue;
                float v = axis == 0 ? e.preferredWidth : e.preferredHeight;
                if (c is LayoutElement)
                {
                    if (v >= 0f) return v;
                    continue;
                }
                if (v > best) best = v;
            }
            return best;
        }
    }
}
