// Stand-in for UnityEngine.Collision: what OnCollisionEnter/Stay/Exit get, describing the other collider of the pair.
namespace UnityEngine
{
    public class Collision
    {
        readonly Collider m_Collider;
        readonly Vector3 m_RelativeVelocity;
        readonly Vector3 m_Impulse;
        readonly ContactPoint[] m_Contacts;

        internal Collision(Collider other, Vector3 relativeVelocity, Vector3 impulse, ContactPoint[] contacts)
        {
            m_Collider = other;
            m_RelativeVelocity = relativeVelocity;
            m_Impulse = impulse;
            m_Contacts = contacts ?? new ContactPoint[0];
        }

        /// <summary>The other collider.</summary>
        public Collider collider { get { return m_Collider; } }

        /// <summary>The other collider's Rigidbody, or null.</summary>
        public Rigidbody rigidbody { get { return m_Collider != null ? m_Collider.attachedRigidbody : null; } }

        /// <summary>The other Rigidbody's GameObject, else the other collider's.</summary>
        public GameObject gameObject
        {
            get
            {
                Rigidbody body = rigidbody;
                if (body != null) return body.gameObject;
                return m_Collider != null ? m_Collider.gameObject : null;
            }
        }

        /// <summary>The other Rigidbody's transform, else the other collider's.</summary>
        public Transform transform { get { GameObject go = gameObject; return go != null ? go.transform : null; } }

        /// <summary>The impulse it took to stop the approach (mass times the closing speed along the contact normal).</summary>
        public Vector3 impulse { get { return m_Impulse; } }

        public ContactPoint[] contacts { get { return (ContactPoint[])m_Contacts.Clone(); } }
    }
}
