// Stand-in for UnityEngine.Joint: the link to a connected Rigidbody, solved in the fixed step by UnityStub.JointSolver.
using UnityStub;

namespace UnityEngine
{
    public class Joint : Component
    {
        Rigidbody m_ConnectedBody;

        public Rigidbody connectedBody { get { return m_ConnectedBody; } set { m_ConnectedBody = value; configured = false; } }
        // As Unity by default (autoConfigureConnectedAnchor): taken from where the bodies are when they are joined.
        public Vector3 connectedAnchor { get; set; }
        public Vector3 axis { get; set; } = Vector3.right;
        public float breakForce { get; set; } = Mathf.Infinity;
        public float breakTorque { get; set; } = Mathf.Infinity;
        public bool enableCollision { get; set; }

        // The pose of this body in the connected body's space (in the world with none), taken when joined.
        internal Vector3 localPosition;
        internal Quaternion localRotation;
        internal bool configured;

        internal override void StubEnabled() { JointSolver.Add(this); }
        internal override void StubDisabled() { JointSolver.Remove(this); }
        internal override void StubDestroyed() { JointSolver.Remove(this); }
    }
}
