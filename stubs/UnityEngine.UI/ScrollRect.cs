// Stand-in for UnityEngine.UI.ScrollRect: a viewport over a content rect; the normalized scroll position (set directly or by its scrollbars) moves the content by plain rect math.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Unlike Unity, there is no dragging, inertia, elasticity or clamping; the content moves only
    /// when a normalized position is set.
    /// </summary>
    public class ScrollRect : UIBehaviour
    {
        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        [SerializeField] private RectTransform m_Content;
        [SerializeField] private RectTransform m_Viewport;
        [SerializeField] private bool m_Horizontal = true;
        [SerializeField] private bool m_Vertical = true;
        [SerializeField] private Scrollbar m_HorizontalScrollbar;
        [SerializeField] private Scrollbar m_VerticalScrollbar;
        [SerializeField] private ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();

        public RectTransform content { get { return m_Content; } set { m_Content = value; } }

        public ScrollRectEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

        private RectTransform viewRect
        {
            get { return m_Viewport != null ? m_Viewport : (RectTransform)transform; }
        }

        // Unity's ScrollRect follows its scrollbars: moving one scrolls the content.
        protected virtual void OnEnable()
        {
            if (m_HorizontalScrollbar != null) m_HorizontalScrollbar.onValueChanged.AddListener(SetHorizontalNormalizedPosition);
            if (m_VerticalScrollbar != null) m_VerticalScrollbar.onValueChanged.AddListener(SetVerticalNormalizedPosition);
        }

        protected virtual void OnDisable()
        {
            if (m_HorizontalScrollbar != null) m_HorizontalScrollbar.onValueChanged.RemoveListener(SetHorizontalNormalizedPosition);
            if (m_VerticalScrollbar != null) m_VerticalScrollbar.onValueChanged.RemoveListener(SetVerticalNormalizedPosition);
        }

        // As in Unity, the scrollbars are brought in line with the content after each frame's updates.
        protected virtual void LateUpdate()
        {
            // Unlike Unity, the scrollbars' handle sizes are never updated and there are no
            // scrollbar visibility settings; only their values are synced.
            if (m_Content == null) return;
            if (m_HorizontalScrollbar != null) m_HorizontalScrollbar.SetValueWithoutNotify(horizontalNormalizedPosition);
            if (m_VerticalScrollbar != null) m_VerticalScrollbar.SetValueWithoutNotify(verticalNormalizedPosition);
        }

        private void SetHorizontalNormalizedPosition(float value) { SetNormalizedPosition(value, 0); }

        private void SetVerticalNormalizedPosition(float value) { SetNormalizedPosition(value, 1); }

        public Vector2 normalizedPosition
        {
            get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
            set { SetNormalizedPosition(value.x, 0); SetNormalizedPosition(value.y, 1); }
        }

        public float horizontalNormalizedPosition
        {
            get { return GetNormalizedPosition(0); }
            set { SetNormalizedPosition(value, 0); }
        }

        public float verticalNormalizedPosition
        {
            get { return GetNormalizedPosition(1); }
            set { SetNormalizedPosition(value, 1); }
        }

        // Content bounds in the view's local space.
        private void Bounds(int axis, out float contentMin, out float contentSize, out float viewMin, out float viewSize)
        {
            Rect view = viewRect.rect;
            Vector3[] corners = new Vector3[4];
            m_Content.GetWorldCorners(corners);
            Vector3 a = viewRect.InverseTransformPoint(corners[0]);
            Vector3 b = viewRect.InverseTransformPoint(corners[2]);
            contentMin = Mathf.Min(a[axis], b[axis]);
            contentSize = Mathf.Abs(b[axis] - a[axis]);
            viewMin = axis == 0 ? view.xMin : view.yMin;
            viewSize = axis == 0 ? view.width : view.height;
        }

        private float GetNormalizedPosition(int axis)
        {
            if (m_Content == null) return 0f;
            float contentMin, contentSize, viewMin, viewSize;
            Bounds(axis, out contentMin, out contentSize, out viewMin, out viewSize);
            if (contentSize <= viewSize) return (viewMin > contentMin) ? 1f : 0f;
            return (viewMin - contentMin) / (contentSize - viewSize);
        }

        private void SetNormalizedPosition(float value, int axis)
        {
            if (m_Content == null) return;
            float contentMin, contentSize, viewMin, viewSize;
            Bounds(axis, out contentMin, out contentSize, out viewMin, out viewSize);
            float hidden = contentSize - viewSize;
            float newMin = viewMin - value * hidden;
            float offset = newMin - contentMin;
            if (Mathf.Abs(offset) <= 0.01f) return;
            Vector3 local = m_Content.localPosition;
            local[axis] += offset;
            m_Content.localPosition = local;
            // Unity raises onValueChanged from LateUpdate after the content has moved; here it
            // fires at once, so setting normalizedPosition can fire it twice, the first time
            // before the second axis has moved.
            m_OnValueChanged.Invoke(normalizedPosition);
        }
    }
}
