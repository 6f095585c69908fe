// Stand-in for UnityEngine.SphereCollider: a sphere by local centre and radius (scaled by the largest axis of the transform).
namespace UnityEngine
{
    public class SphereCollider : Collider
    {
        Vector3 m_Center = Vector3.zero;
        float m_Radius = 0.5f;

        public Vector3 center { get { return m_Center; } set { m_Center = value; } }
        public float radius { get { return m_Radius; } set { m_Radius = value; } }

        internal override UnityStub.PhysicsShape WorldShape()
        {
            Transform t = transform;
            Vector3 s = Abs(t.lossyScale);
            return UnityStub.PhysicsShape.Sphere(t.TransformPoint(m_Center), m_Radius * System.Math.Max(s.x, System.Math.Max(s.y, s.z)));
        }
    }
}
