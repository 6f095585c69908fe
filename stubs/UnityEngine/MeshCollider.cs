// Stand-in for UnityEngine.MeshCollider: collides as the oriented box of its mesh's bounds (else its MeshFilter's mesh, else the transform's unit box).
namespace UnityEngine
{
    public class MeshCollider : Collider
    {
        Mesh m_Mesh;
        bool m_Convex;

        public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; } }
        public bool convex { get { return m_Convex; } set { m_Convex = value; } }

        // As Unity: a new mesh collider takes the mesh of the object's MeshFilter.
        internal override void StubAdded()
        {
            if (m_Mesh != null) return;
            MeshFilter filter = GetComponent<MeshFilter>();
            if (filter != null) m_Mesh = filter.sharedMesh;
        }

        internal override UnityStub.PhysicsShape WorldShape()
        {
            Transform t = transform;
            Vector3 center = Vector3.zero, size = Vector3.one;
            Mesh mesh = m_Mesh;
            if (mesh == null)
            {
                // without its own mesh: the object's MeshFilter mesh, else the transform's unit box
                MeshFilter filter = GetComponent<MeshFilter>();
                if (filter != null) mesh = filter.sharedMesh;
            }
            if (mesh != null)
            {
                Bounds b = mesh.bounds;
                if (b.size.sqrMagnitude > 0f)
                {
                    center = b.center;
                    size = b.size;
                }
            }
            return UnityStub.PhysicsShape.Box(t.TransformPoint(center), t.rotation, Vector3.Scale(Abs(t.lossyScale), size) * 0.5f);
        }
    }
}
