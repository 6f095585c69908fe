// Stand-in for UnityEngine.CapsuleCollider: a capsule by local centre, radius, height and axis direction (0 x, 1 y, 2 z).
namespace UnityEngine
{
    public class CapsuleCollider : Collider
    {
        Vector3 m_Center = Vector3.zero;
        float m_Radius = 0.5f;
        float m_Height = 2f;
        int m_Direction = 1;

        public Vector3 center { get { return m_Center; } set { m_Center = value; } }
        public float radius { get { return m_Radius; } set { m_Radius = value; } }
        public float height { get { return m_Height; } set { m_Height = value; } }
        public int direction { get { return m_Direction; } set { m_Direction = value; } }

        internal override UnityStub.PhysicsShape WorldShape()
        {
            Transform t = transform;
            Vector3 s = Abs(t.lossyScale);
            float along = m_Direction == 0 ? s.x : (m_Direction == 2 ? s.z : s.y);
            float across = m_Direction == 0 ? System.Math.Max(s.y, s.z) : (m_Direction == 2 ? System.Math.Max(s.x, s.y) : System.Math.Max(s.x, s.z));
            return UnityStub.PhysicsShape.Capsule(t.TransformPoint(m_Center), t.rotation, m_Direction, m_Radius * across, m_Height * along);
        }
    }
}
