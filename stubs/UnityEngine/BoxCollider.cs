// Stand-in for UnityEngine.BoxCollider: a box by local centre and size (world: an oriented box).
namespace UnityEngine
{
    public class BoxCollider : Collider
    {
        Vector3 m_Center = Vector3.zero;
        Vector3 m_Size = Vector3.one;

        public Vector3 center { get { return m_Center; } set { m_Center = value; } }
        public Vector3 size { get { return m_Size; } set { m_Size = value; } }

        internal override UnityStub.PhysicsShape WorldShape()
        {
            Transform t = transform;
            return UnityStub.PhysicsShape.Box(t.TransformPoint(m_Center), t.rotation, Vector3.Scale(Abs(t.lossyScale), m_Size) * 0.5f);
        }
    }
}
