// Stand-in for UnityEngine.RectTransform: a Transform with a rectangle; anchors, pivot, size and anchored position are plain math over the parent's rect, with localPosition as the single truth.
namespace UnityEngine
{
    public class RectTransform : Transform
    {
        public enum Axis
        {
            Horizontal = 0,
            Vertical = 1
        }

        /// <summary>
        /// Nothing here ever changes m_AnchorMin or m_AnchorMax, so in this stub both anchors stay
        /// at the parent's centre (0.5, 0.5), unlike Unity, where scripts can set anchorMin and
        /// anchorMax. With both anchors equal, rect's size is exactly sizeDelta.
        /// </summary>
        private Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
        private Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
        private Vector2 m_SizeDelta = new Vector2(100f, 100f);
        private Vector2 m_Pivot = new Vector2(0.5f, 0.5f);

        /// <summary>The parent's rect, or for a root canvas drawn on the screen a rect the size of the screen.</summary>
        private Rect ParentRect
        {
            get
            {
                RectTransform p = parent as RectTransform;
                return p != null ? p.rect : new Rect(0f, 0f, 0f, 0f);
            }
        }

        private bool IsScreenRoot
        {
            get
            {
                if (parent is RectTransform) return false;
                Canvas c = GetComponent<Canvas>();
                return c != null && c.renderMode != RenderMode.WorldSpace;
            }
        }

        // The point in the parent's space that anchoredPosition is measured from.
        private Vector2 AnchorReference
        {
            get
            {
                Rect p = ParentRect;
                Vector2 a = new Vector2(Mathf.Lerp(m_AnchorMin.x, m_AnchorMax.x, m_Pivot.x), Mathf.Lerp(m_AnchorMin.y, m_AnchorMax.y, m_Pivot.y));
                return new Vector2(p.xMin + p.width * a.x, p.yMin + p.height * a.y);
            }
        }

        public Rect rect
        {
            get
            {
                Vector2 size;
                if (IsScreenRoot)
                {
                    Vector3 s = localScale;
                    size = new Vector2(Screen.width / (s.x != 0f ? s.x : 1f), Screen.height / (s.y != 0f ? s.y : 1f));
                }
                else
                {
                    Rect p = ParentRect;
                    size = new Vector2((m_AnchorMax.x - m_AnchorMin.x) * p.width + m_SizeDelta.x, (m_AnchorMax.y - m_AnchorMin.y) * p.height + m_SizeDelta.y);
                }
                return new Rect(-m_Pivot.x * size.x, -m_Pivot.y * size.y, size.x, size.y);
            }
        }

        public Vector2 sizeDelta
        {
            get { return m_SizeDelta; }
            set { m_SizeDelta = value; }
        }

        /// <summary>Changing the pivot keeps anchoredPosition, so the rect moves around the new pivot, as in Unity.</summary>
        public Vector2 pivot
        {
            get { return m_Pivot; }
            set { Vector2 keep = anchoredPosition; m_Pivot = value; anchoredPosition = keep; }
        }

        public Vector2 anchoredPosition
        {
            get
            {
                Vector3 lp = localPosition;
                Vector2 r = AnchorReference;
                return new Vector2(lp.x - r.x, lp.y - r.y);
            }
            set
            {
                Vector2 r = AnchorReference;
                Vector3 lp = localPosition;
                localPosition = new Vector3(value.x + r.x, value.y + r.y, lp.z);
            }
        }

        public Vector3 anchoredPosition3D
        {
            get { Vector2 a = anchoredPosition; return new Vector3(a.x, a.y, localPosition.z); }
            set { anchoredPosition = new Vector2(value.x, value.y); Vector3 lp = localPosition; localPosition = new Vector3(lp.x, lp.y, value.z); }
        }

        /// <summary>Corners in local space: bottom left, top left, top right, bottom right.</summary>
        public void GetLocalCorners(Vector3[] fourCornersArray)
        {
            if (fourCornersArray == null || fourCornersArray.Length < 4)
            {
                Debug.LogError("Calling GetLocalCorners with an array that is null or has less than 4 elements.");
                return;
            }
            Rect r = rect;
            fourCornersArray[0] = new Vector3(r.xMin, r.yMin, 0f);
            fourCornersArray[1] = new Vector3(r.xMin, r.yMax, 0f);
            fourCornersArray[2] = new Vector3(r.xMax, r.yMax, 0f);
            fourCornersArray[3] = new Vector3(r.xMax, r.yMin, 0f);
        }

        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            if (fourCornersArray == null || fourCornersArray.Length < 4)
            {
                Debug.LogError("Calling GetWorldCorners with an array that is null or has less than 4 elements.");
                return;
            }
            GetLocalCorners(fourCornersArray);
            for (int i = 0; i < 4; i++) fourCornersArray[i] = TransformPoint(fourCornersArray[i]);
        }
    }
}
