// Stand-in for UnityEngine.Collider: a shape on a GameObject that the physics queries and contact messages see (in world space).
using UnityStub;

namespace UnityEngine
{
    public class Collider : Component
    {
        internal bool enabledFlag = true;
        bool trigger;
        PhysicMaterial sharedMat;
        PhysicMaterial instanceMat;

        public bool enabled
        {
            get { return enabledFlag; }
            set
            {
                if (enabledFlag == value) return;
                enabledFlag = value;
                Engine.EnabledChanged(this);
            }
        }

        internal override bool StubEnabledFlag { get { return enabledFlag; } }
        internal override void StubEnabled() { PhysicsWorld.AddCollider(this); }
        internal override void StubDisabled() { PhysicsWorld.RemoveCollider(this); }
        internal override void StubDestroyed() { PhysicsWorld.RemoveCollider(this); }

        public bool isTrigger { get { return trigger; } set { trigger = value; } }

        /// <summary>The Rigidbody on this object or the nearest parent.</summary>
        public Rigidbody attachedRigidbody { get { return gameObject == null ? null : GetComponentInParent<Rigidbody>(); } }

        /// <summary>World-space axis-aligned bounds of the shape; empty when disabled or inactive, as in Unity.</summary>
        public Bounds bounds
        {
            get
            {
                if (!PhysicsWorld.IsLive(this)) return new Bounds(Vector3.zero, Vector3.zero);
                return WorldShape().Aabb();
            }
        }

        public PhysicMaterial sharedMaterial { get { return sharedMat; } set { sharedMat = value; instanceMat = null; } }

        public PhysicMaterial material
        {
            get
            {
                if (instanceMat == null)
                {
                    instanceMat = sharedMat != null ? new PhysicMaterial(sharedMat) : new PhysicMaterial();
                    sharedMat = instanceMat;
                }
                return instanceMat;
            }
            set { sharedMat = value; instanceMat = value; }
        }

        public Vector3 ClosestPoint(Vector3 position) { return WorldShape().ClosestPoint(position); }

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            float t;
            Vector3 n;
            if (WorldShape().Ray(ray.origin, ray.direction, maxDistance, 0f, 0f, out t, out n) != 1) return false;
            hitInfo = new RaycastHit(this, ray.origin + ray.direction * t, n, t);
            return true;
        }

        /// <summary>The shape in world space (by the transform's position, rotation and lossy scale).</summary>
        internal virtual PhysicsShape WorldShape()
        {
            Transform t = transform;
            return PhysicsShape.Box(t.position, t.rotation, t.lossyScale * 0.5f);
        }

        internal static Vector3 Abs(Vector3 v) { return new Vector3(System.Math.Abs(v.x), System.Math.Abs(v.y), System.Math.Abs(v.z)); }
    }
}
