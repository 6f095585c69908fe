// Stand-in for UnityEngine.Sprite: a rectangle of a texture with a pivot and pixels-per-unit, kept as state.
namespace UnityEngine
{
    public class Sprite : Object
    {
        private Rect rectValue;
        private Vector2 pivotValue; // in pixels from the rect's bottom-left corner
        private float pixelsPerUnitValue;

        private Sprite() { }

        /// <summary>Size in world units at scale 1, centred as the pivot puts it.</summary>
        public Bounds bounds
        {
            get
            {
                Vector3 size = new Vector3(rectValue.width / pixelsPerUnitValue, rectValue.height / pixelsPerUnitValue, 0f);
                Vector3 center = new Vector3((rectValue.width / 2f - pivotValue.x) / pixelsPerUnitValue,
                    (rectValue.height / 2f - pivotValue.y) / pixelsPerUnitValue, 0f);
                return new Bounds(center, size);
            }
        }

        /// <summary>pivot is normalised (0..1) over rect, as in Unity.</summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            Sprite s = new Sprite();
            s.rectValue = rect;
            s.pivotValue = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
            s.pixelsPerUnitValue = pixelsPerUnit;
            s.name = texture != null ? texture.name : "";
            return s;
        }
    }
}
