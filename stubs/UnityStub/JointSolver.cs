// Stand-in helper (not Unity API): the joints in the fixed step. A FixedJoint's body is carried by the connected
// one: its forces go to that body, and after the step it keeps the pose and velocity it had to it. A SpringJoint
// pulls its body and the connected one together while their anchors are more than maxDistance apart (spring and
// damper along the line between them). A spring whose force passes breakForce breaks: OnJointBreak(force) goes to
// its object and the joint is removed, as in Unity. Two bodies joined with enableCollision off do not collide.
using System.Collections.Generic;
using UnityEngine;

namespace UnityStub
{
    internal static class JointSolver
    {
        static readonly List<Joint> joints = new List<Joint>();
        // Bodies a FixedJoint carries this step, with the body that carries them (null: the world).
        static readonly Dictionary<Rigidbody, FixedJoint> carried = new Dictionary<Rigidbody, FixedJoint>(ReferenceComparer<Rigidbody>.Instance);
        // Body pairs (instance ids, as PhysicsWorld keys collider pairs) whose joint keeps them from colliding this step.
        static readonly HashSet<long> apart = new HashSet<long>(PairKeyComparer.Instance);

        public static void Add(Joint j) { if (!joints.Contains(j)) joints.Add(j); }
        public static void Remove(Joint j) { joints.Remove(j); }
        public static void Clear() { joints.Clear(); carried.Clear(); apart.Clear(); }

        public static bool IsCarried(Rigidbody body) { return carried.ContainsKey(body); }

        /// <summary>Whether a joint with enableCollision off joins the two bodies.</summary>
        public static bool KeptApart(Rigidbody a, Rigidbody b)
        {
            return apart.Count > 0 && a != null && b != null && apart.Contains(Key(a, b));
        }

        static long Key(Rigidbody a, Rigidbody b)
        {
            int x = a.GetInstanceID(), y = b.GetInstanceID();
            if (x > y) { int s = x; x = y; y = s; }
            return ((long)x << 32) | (uint)y;
        }

        /// <summary>Before the bodies move: the springs' forces, then a carried body's forces handed to its carrier.</summary>
        public static void BeforeStep()
        {
            carried.Clear();
            apart.Clear();
            foreach (Joint j in joints.ToArray())
            {
                Rigidbody own = j.GetComponent<Rigidbody>();
                if (!own || !j.gameObject.activeInHierarchy) continue;
                if (!j.configured) Configure(j, own);
                if (j is SpringJoint && Spring((SpringJoint)j, own)) continue;
                if (j is FixedJoint && !ReferenceEquals(j.connectedBody, own)) carried[own] = (FixedJoint)j;
                if (!j.enableCollision && j.connectedBody != null && j.connectedBody) apart.Add(Key(own, j.connectedBody));
            }
            foreach (KeyValuePair<Rigidbody, FixedJoint> kv in carried)
            {
                Rigidbody to = Carrier(kv.Key);
                Vector3 force = kv.Key.pendingForce, acc = kv.Key.pendingAcceleration, imp = kv.Key.pendingImpulse, dv = kv.Key.pendingVelocityChange;
                PhysicsWorld.ClearPending(kv.Key);
                if (to == null || (force + imp).sqrMagnitude + (acc + dv).sqrMagnitude < 1e-12f) continue;
                to.pendingForce += force; to.pendingAcceleration += acc; to.pendingImpulse += imp; to.pendingVelocityChange += dv;
                to.WakeUp();
            }
        }

        /// <summary>After the bodies moved: each carried body takes its place and motion on its carrier.</summary>
        public static void AfterStep()
        {
            foreach (KeyValuePair<Rigidbody, FixedJoint> kv in carried)
            {
                Rigidbody own = kv.Key, to = kv.Value.connectedBody;
                if (!own) continue;
                if (to != null && !to) continue;
                Transform t = own.transform;
                if (to == null)
                {
                    t.SetPositionAndRotation(kv.Value.localPosition, kv.Value.localRotation);
                    own.velocity = Vector3.zero;
                    continue;
                }
                t.SetPositionAndRotation(to.transform.TransformPoint(kv.Value.localPosition), to.rotation * kv.Value.localRotation);
                own.velocity = to.velocity;
                own.angularVelocity = to.angularVelocity;
                own.stepVelocity = to.stepVelocity;
                if (to.IsSleeping()) own.Sleep(); else own.WakeUp();
            }
        }

        /// <summary>The body whose motion moves this one this step: itself, or the end of the chain of fixed joints carrying it (null: the world).</summary>
        public static Rigidbody Mover(Rigidbody body)
        {
            FixedJoint j;
            for (int i = 0; i < 8 && body != null && carried.TryGetValue(body, out j); i++) body = j.connectedBody != null && j.connectedBody ? j.connectedBody : null;
            return body;
        }

        // The end of a chain of fixed joints (null: the world or a body that does not give way).
        static Rigidbody Carrier(Rigidbody body)
        {
            body = Mover(body);
            if (body == null || body.isKinematic || (body.constraints & RigidbodyConstraints.FreezePosition) == RigidbodyConstraints.FreezePosition) return null;
            return body;
        }

        // As Unity's default (autoConfigureConnectedAnchor): the anchor on the connected body is where this body is now.
        static void Configure(Joint j, Rigidbody own)
        {
            Rigidbody to = j.connectedBody;
            Transform t = own.transform;
            if (to != null && to)
            {
                j.localPosition = to.transform.InverseTransformPoint(t.position);
                j.localRotation = Quaternion.Inverse(to.rotation) * t.rotation;
                j.connectedAnchor = j.localPosition;
            }
            else
            {
                j.localPosition = t.position;
                j.localRotation = t.rotation;
            }
            j.configured = true;
        }

        /// <summary>Returns whether the spring broke.</summary>
        static bool Spring(SpringJoint s, Rigidbody own)
        {
            Rigidbody to = s.connectedBody != null && s.connectedBody ? s.connectedBody : null;
            Vector3 d = (to != null ? to.transform.TransformPoint(s.localPosition) : s.localPosition) - own.transform.position;
            float dist = d.magnitude;
            if (dist <= s.maxDistance || dist < 1e-6f) return false;
            Vector3 n = d / dist;
            float f = s.spring * (dist - s.maxDistance) + s.damper * Vector3.Dot((to != null ? to.velocity : Vector3.zero) - own.velocity, n);
            if (Mathf.Abs(f) > s.breakForce)
            {
                joints.Remove(s);
                Engine.Send(s.gameObject, "OnJointBreak", Mathf.Abs(f));
                Object.Destroy(s);
                return true;
            }
            own.pendingForce += n * f;
            own.WakeUp();
            if (to == null) return false;
            to.pendingForce -= n * f;
            to.WakeUp();
            return false;
        }
    }
}
