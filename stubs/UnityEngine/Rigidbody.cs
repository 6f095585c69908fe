// Stand-in for UnityEngine.Rigidbody: moved by velocity, forces and gravity in the fixed step, stopped by colliders and pushing
// bodies in its way (no solver); sweeps its colliders' shapes.
using System;
using System.Collections.Generic;
using UnityStub;

namespace UnityEngine
{
    [DisallowMultipleComponent] // as Unity: a second Rigidbody is refused, AddComponent gives null
    public class Rigidbody : Component
    {
        Vector3 m_Velocity;
        Vector3 m_AngularVelocity;
        float m_Mass = 1f;
        bool m_Sleeping;
        bool m_HasInertia;
        Vector3 m_Inertia;
        bool m_HasCenterOfMass;
        Vector3 m_CenterOfMass;

        // Accumulated until the next fixed step.
        internal Vector3 pendingForce;          // ForceMode.Force (N)
        internal Vector3 pendingAcceleration;   // ForceMode.Acceleration
        internal Vector3 pendingImpulse;        // ForceMode.Impulse
        internal Vector3 pendingVelocityChange; // ForceMode.VelocityChange
        internal Vector3 pendingTorque;
        internal Vector3 pendingAngularAcceleration;
        internal Vector3 pendingAngularImpulse;
        internal Vector3 pendingAngularVelocityChange;
        internal bool hasMovePosition;
        internal Vector3 movePosition;
        internal bool hasMoveRotation;
        internal Quaternion moveRotation;
        // The velocity before this step's stop at a collider (for collision messages).
        internal Vector3 stepVelocity;
        // Fixed steps in a row spent below sleepThreshold.
        internal int calmSteps;
        // The pose it fell asleep in: moved by a script, it wakes.
        internal Vector3 sleepPosition;
        internal Quaternion sleepRotation;

        internal override void StubEnabled() { PhysicsWorld.AddBody(this); }
        internal override void StubDisabled() { PhysicsWorld.RemoveBody(this); }
        internal override void StubDestroyed() { PhysicsWorld.RemoveBody(this); }

        // As Unity: a copy starts at rest and awake (motion is not part of the copied settings).
        internal override void StubCloned(Component source)
        {
            m_Velocity = Vector3.zero;
            m_AngularVelocity = Vector3.zero;
            m_Sleeping = false;
            calmSteps = 0;
            hasMovePosition = false;
            hasMoveRotation = false;
            stepVelocity = Vector3.zero;
            PhysicsWorld.ClearPending(this);
        }

        public Vector3 velocity { get { return m_Velocity; } set { m_Velocity = value; if (value.sqrMagnitude > 0f) m_Sleeping = false; } }
        public Vector3 angularVelocity { get { return m_AngularVelocity; } set { m_AngularVelocity = value; if (value.sqrMagnitude > 0f) m_Sleeping = false; } }
        public float mass { get { return m_Mass; } set { m_Mass = Math.Max(1e-7f, value); } }
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public float maxAngularVelocity { get; set; } = 7f;
        bool m_UseGravity = true;
        bool m_IsKinematic;
        RigidbodyConstraints m_Constraints;

        // Changing these wakes the body, so it follows the new settings at once.
        public bool useGravity { get { return m_UseGravity; } set { if (m_UseGravity != value) WakeUp(); m_UseGravity = value; } }
        public bool isKinematic { get { return m_IsKinematic; } set { if (m_IsKinematic != value) WakeUp(); m_IsKinematic = value; } }
        public RigidbodyConstraints constraints { get { return m_Constraints; } set { if (m_Constraints != value) WakeUp(); m_Constraints = value; } }
        public bool detectCollisions { get; set; } = true;

        /// <summary>Mass-normalised kinetic energy below which the body falls asleep after a while (as Unity, 0.4 s).</summary>
        public float sleepThreshold { get; set; } = 0.005f;
        public CollisionDetectionMode collisionDetectionMode { get; set; }

        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

        /// <summary>Local centre of mass: the centre of the body's collider bounds unless set.</summary>
        public Vector3 centerOfMass
        {
            get
            {
                if (m_HasCenterOfMass) return m_CenterOfMass;
                Bounds b;
                if (!PhysicsWorld.BodyBounds(this, out b)) return Vector3.zero;
                return transform.InverseTransformPoint(b.center);
            }
            set { m_CenterOfMass = value; m_HasCenterOfMass = true; }
        }

        public Vector3 worldCenterOfMass { get { return transform.TransformPoint(centerOfMass); } }

        /// <summary>Diagonal inertia: a solid box of the body's collider bounds and mass unless set.</summary>
        public Vector3 inertiaTensor
        {
            get
            {
                if (m_HasInertia) return m_Inertia;
                Bounds b;
                Vector3 s = PhysicsWorld.BodyBounds(this, out b) ? b.size : Vector3.one;
                float k = m_Mass / 12f;
                return new Vector3(k * (s.y * s.y + s.z * s.z), k * (s.x * s.x + s.z * s.z), k * (s.x * s.x + s.y * s.y));
            }
            set { m_Inertia = value; m_HasInertia = true; }
        }

        /// <summary>Sets the mass from the density and the volume of the body's colliders.</summary>
        public void SetDensity(float density)
        {
            float volume = PhysicsWorld.BodyVolume(this);
            if (volume > 0f) mass = density * volume;
        }

        public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }

        public void AddForce(Vector3 force, ForceMode mode)
        {
            switch (mode)
            {
                case ForceMode.Acceleration: pendingAcceleration += force; break;
                case ForceMode.Impulse: pendingImpulse += force; break;
                case ForceMode.VelocityChange: pendingVelocityChange += force; break;
                default: pendingForce += force; break;
            }
            m_Sleeping = false;
        }

        public void AddForce(float x, float y, float z) { AddForce(new Vector3(x, y, z), ForceMode.Force); }
        public void AddForce(float x, float y, float z, ForceMode mode) { AddForce(new Vector3(x, y, z), mode); }

        public void AddRelativeForce(Vector3 force) { AddForce(transform.TransformDirection(force), ForceMode.Force); }
        public void AddRelativeForce(Vector3 force, ForceMode mode) { AddForce(transform.TransformDirection(force), mode); }
        public void AddRelativeForce(float x, float y, float z) { AddRelativeForce(new Vector3(x, y, z), ForceMode.Force); }
        public void AddRelativeForce(float x, float y, float z, ForceMode mode) { AddRelativeForce(new Vector3(x, y, z), mode); }

        public void AddTorque(Vector3 torque) { AddTorque(torque, ForceMode.Force); }

        public void AddTorque(Vector3 torque, ForceMode mode)
        {
            switch (mode)
            {
                case ForceMode.Acceleration: pendingAngularAcceleration += torque; break;
                case ForceMode.Impulse: pendingAngularImpulse += torque; break;
                case ForceMode.VelocityChange: pendingAngularVelocityChange += torque; break;
                default: pendingTorque += torque; break;
            }
            m_Sleeping = false;
        }

        public void AddTorque(float x, float y, float z) { AddTorque(new Vector3(x, y, z), ForceMode.Force); }
        public void AddTorque(float x, float y, float z, ForceMode mode) { AddTorque(new Vector3(x, y, z), mode); }

        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
        {
            AddExplosionForce(explosionForce, explosionPosition, explosionRadius, 0f, ForceMode.Force);
        }

        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier)
        {
            AddExplosionForce(explosionForce, explosionPosition, explosionRadius, upwardsModifier, ForceMode.Force);
        }

        /// <summary>
        /// As Unity: a push away from the explosion (its point moved down by upwardsModifier), falling off linearly
        /// with the distance to the body's nearest surface point; nothing beyond the radius (a radius of 0 reaches everywhere).
        /// </summary>
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier, ForceMode mode)
        {
            Vector3 center = worldCenterOfMass;
            Vector3 nearest = PhysicsWorld.BodyClosestPoint(this, explosionPosition);
            float distance = (nearest - explosionPosition).magnitude;
            if (explosionRadius > 0f && distance > explosionRadius) return;
            float falloff = explosionRadius > 0f ? 1f - distance / explosionRadius : 1f;
            Vector3 from = explosionPosition - Vector3.up * upwardsModifier;
            Vector3 dir = center - from;
            if (dir.sqrMagnitude < 1e-12f) dir = Vector3.up;
            AddForce(dir.normalized * (explosionForce * falloff), mode);
        }

        public void Sleep()
        {
            m_Sleeping = true;
            calmSteps = 0;
            if (gameObject != null)
            {
                sleepPosition = transform.position;
                sleepRotation = transform.rotation;
            }
            m_Velocity = Vector3.zero;
            m_AngularVelocity = Vector3.zero;
        }

        public void WakeUp() { m_Sleeping = false; calmSteps = 0; }

        public bool IsSleeping() { return m_Sleeping; }

        /// <summary>Would the body's colliders hit anything when moved along direction? Colliders it already overlaps are not reported.</summary>
        public bool SweepTest(Vector3 direction, out RaycastHit hitInfo)
        {
            return SweepTest(direction, out hitInfo, float.PositiveInfinity, QueryTriggerInteraction.UseGlobal);
        }

        public bool SweepTest(Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            return SweepTest(direction, out hitInfo, maxDistance, QueryTriggerInteraction.UseGlobal);
        }

        public bool SweepTest(Vector3 direction, out RaycastHit hitInfo, float maxDistance, QueryTriggerInteraction queryTriggerInteraction)
        {
            List<RaycastHit> hits = PhysicsWorld.SweepBody(this, direction, maxDistance, queryTriggerInteraction, true);
            hitInfo = hits.Count > 0 ? hits[0] : new RaycastHit();
            return hits.Count > 0;
        }

        public RaycastHit[] SweepTestAll(Vector3 direction)
        {
            return SweepTestAll(direction, float.PositiveInfinity, QueryTriggerInteraction.UseGlobal);
        }

        public RaycastHit[] SweepTestAll(Vector3 direction, float maxDistance)
        {
            return SweepTestAll(direction, maxDistance, QueryTriggerInteraction.UseGlobal);
        }

        /// <summary>Every collider the body's colliders would hit along direction, nearest first; colliders already overlapped are not reported.</summary>
        public RaycastHit[] SweepTestAll(Vector3 direction, float maxDistance, QueryTriggerInteraction queryTriggerInteraction)
        {
            return PhysicsWorld.SweepBody(this, direction, maxDistance, queryTriggerInteraction, false).ToArray();
        }
    }
}
