// Stand-in helper (not Unity API): one live collider as the contact step sees it (its body, world shape and padded bounds).
using UnityEngine;

namespace UnityStub
{
    internal sealed class ColliderEntry
    {
        public Collider collider;
        public Rigidbody body;
        public bool dynamic;
        public bool awake;
        public bool trigger;
        public PhysicsShape shape;
        // Bounds grown by the contact offset; axis 0 is the one the step sorts along.
        public float min0, max0, min1, max1, min2, max2;
    }
}
