// Stand-in helper (not Unity API): one touching collider pair of the physics step, for enter/stay/exit messages.
using UnityEngine;

namespace UnityStub
{
    internal sealed class ContactState
    {
        public Collider a;
        public Collider b;
        public bool trigger;
        // Filled each step the pair touches: normal points from b towards a.
        public Vector3 normal;
        public Vector3 point;
        public float separation;
        public Vector3 velocityA;
        public Vector3 velocityB;
        public Rigidbody bodyA;
        public Rigidbody bodyB;
        // Kept from an earlier step because no body of the pair is awake.
        public bool asleep;
    }
}
