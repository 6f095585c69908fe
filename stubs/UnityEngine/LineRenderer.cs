// Stand-in for UnityEngine.LineRenderer: the points, widths and colours of a line, kept as state; its bounds enclose the points; draws nothing.
namespace UnityEngine
{
    [DisallowMultipleComponent]
    public class LineRenderer : Renderer
    {
        private Vector3[] positions = new Vector3[2] { Vector3.zero, new Vector3(0f, 0f, 1f) };

        public bool useWorldSpace = true;
        public float startWidth = 1f;
        public float endWidth = 1f;
        public Color startColor = Color.white;
        public Color endColor = Color.white;
        public int numCornerVertices;
        public int numCapVertices;

        internal override bool TryGetLocalBounds(out Bounds local)
        {
            local = new Bounds(Vector3.zero, Vector3.zero);
            if (positions.Length == 0) return false;
            for (int i = 0; i < positions.Length; i++)
            {
                Vector3 p = useWorldSpace ? transform.InverseTransformPoint(positions[i]) : positions[i];
                if (i == 0) local = new Bounds(p, Vector3.zero);
                else local.Encapsulate(p);
            }
            return true;
        }
    }
}
