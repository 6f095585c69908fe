// Stand-in for UnityEngine.ContactPoint: one contact of a Collision (point, normal, the two colliders, separation).
namespace UnityEngine
{
    public struct ContactPoint
    {
        Vector3 m_Point;
        Vector3 m_Normal;
        /// <summary>
        /// Stored but not exposed: Unity's thisCollider and otherCollider getters are absent here.
        /// </summary>
        Collider m_This;
        Collider m_Other;
        float m_Separation;

        internal ContactPoint(Vector3 point, Vector3 normal, Collider thisCollider, Collider otherCollider, float separation)
        {
            m_Point = point;
            m_Normal = normal;
            m_This = thisCollider;
            m_Other = otherCollider;
            m_Separation = separation;
        }

        public Vector3 point { get { return m_Point; } }
        public Vector3 normal { get { return m_Normal; } }
        public float separation { get { return m_Separation; } }
    }
}
