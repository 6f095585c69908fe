// Stand-in helper (not Unity API): one live collider as the fixed step sees it (its body, the body that moves it,
// world shape and bounds, its cells in the broad phase, and padded bounds for the contact pass).
using UnityEngine;

namespace UnityStub
{
    internal sealed class ColliderEntry
    {
        public Collider collider;
        public Rigidbody body;
        // The body whose motion moves it this step: its own, or the end of the fixed joints carrying it (null: none).
        public Rigidbody mover;
        public bool dynamic;
        public bool awake;
        public bool trigger;
        public PhysicsShape shape;
        // World bounds of the shape.
        public Vector3 lo, hi;
        // The broad phase's cells, or its list of large colliders, and its last query.
        public Vector3Int cellLo, cellHi;
        public bool large;
        public int stamp;
        // Bounds grown by the contact offset; axis 0 is the one the step sorts along.
        public float min0, max0, min1, max1, min2, max2;
    }
}
