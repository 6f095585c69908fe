// Stand-in helper (not Unity API): the registry of live colliders and bodies, the queries over their world shapes,
// and the fixed step (bodies move by velocity, forces and gravity, stop at immovable colliders; joints; trigger/collision messages).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityStub
{
    internal static class PhysicsWorld
    {
        /// <summary>Colliders closer than this touch (Unity's default contact offset).</summary>
        public const float ContactOffset = 0.01f;
        /// <summary>How far a body stays off a collider it stops at.</summary>
        const float StopBackoff = 1e-3f;

        static readonly List<Collider> colliders = new List<Collider>();
        static readonly HashSet<Collider> colliderSet = new HashSet<Collider>(ReferenceComparer<Collider>.Instance);
        static readonly List<Rigidbody> bodies = new List<Rigidbody>();
        static readonly HashSet<Rigidbody> bodySet = new HashSet<Rigidbody>(ReferenceComparer<Rigidbody>.Instance);
        static readonly HashSet<long> ignored = new HashSet<long>(PairKeyComparer.Instance);
        static Dictionary<long, ContactState> contacts = new Dictionary<long, ContactState>(PairKeyComparer.Instance);

        // ---------------------------------------------------------------- registry

        // Removals only leave the sets; the lists drop them on their next use.
        static bool collidersDirty, bodiesDirty;

        public static void AddCollider(Collider c)
        {
            Compact();
            if (colliderSet.Add(c)) colliders.Add(c);
        }

        public static void RemoveCollider(Collider c)
        {
            if (colliderSet.Remove(c)) collidersDirty = true;
        }

        public static void AddBody(Rigidbody b)
        {
            Compact();
            if (bodySet.Add(b)) bodies.Add(b);
        }

        public static void RemoveBody(Rigidbody b)
        {
            if (bodySet.Remove(b)) bodiesDirty = true;
        }

        static void Compact()
        {
            if (collidersDirty)
            {
                colliders.RemoveAll(c => !colliderSet.Contains(c));
                collidersDirty = false;
            }
            if (bodiesDirty)
            {
                bodies.RemoveAll(b => !bodySet.Contains(b));
                bodiesDirty = false;
            }
        }

        /// <summary>Forgets every collider, body, ignored pair and contact (a scene load).</summary>
        public static void Clear()
        {
            colliders.Clear(); colliderSet.Clear(); collidersDirty = false;
            bodies.Clear(); bodySet.Clear(); bodiesDirty = false;
            ignored.Clear();
            contacts.Clear();
            JointSolver.Clear();
        }

        /// <summary>Alive, enabled and on an active object.</summary>
        public static bool IsLive(Collider c)
        {
            if (!c || !c.enabledFlag) return false;
            GameObject go = c.gameObject;
            return go != null && go.activeInHierarchy;
        }

        static bool IsLive(Rigidbody b)
        {
            if (!b) return false;
            GameObject go = b.gameObject;
            return go != null && go.activeInHierarchy;
        }

        static List<Collider> LiveColliders()
        {
            Compact();
            List<Collider> list = new List<Collider>(colliders.Count);
            foreach (Collider c in colliders)
                if (IsLive(c)) list.Add(c);
            return list;
        }

        /// <summary>The pair's key by instance ids, lower id first (ids stay unique after Destroy).</summary>
        static long Key(Collider a, Collider b)
        {
            int x = a.GetInstanceID(), y = b.GetInstanceID();
            if (x > y) { int s = x; x = y; y = s; }
            return ((long)x << 32) | (uint)y;
        }

        static bool Accepts(Collider c, int layerMask, QueryTriggerInteraction q)
        {
            if ((layerMask & (1 << c.gameObject.layer)) == 0) return false;
            if (c.isTrigger)
            {
                bool hitTriggers = q == QueryTriggerInteraction.UseGlobal ? Physics.queriesHitTriggers : q == QueryTriggerInteraction.Collide;
                if (!hitTriggers) return false;
            }
            return true;
        }

        // ---------------------------------------------------------------- queries

        /// <summary>Every accepted collider the ray hits within maxDistance, nearest first. A ray starting inside a collider does not hit it.</summary>
        public static List<RaycastHit> RaycastAll(Vector3 origin, Vector3 direction, float maxDistance, int layerMask, QueryTriggerInteraction q)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            if (direction.sqrMagnitude < 1e-12f || maxDistance < 0f || float.IsNaN(maxDistance)) return hits;
            Vector3 dir = direction.normalized;
            Ray ray = new Ray(origin, dir);
            foreach (Collider c in LiveColliders())
            {
                if (!Accepts(c, layerMask, q)) continue;
                PhysicsShape s = c.WorldShape();
                float enter;
                Bounds box = s.Aabb();
                box.Expand(2e-3f);
                if (!box.IntersectRay(ray, out enter) || enter > maxDistance) continue;
                float t;
                Vector3 n;
                if (s.Ray(origin, dir, maxDistance, 0f, 0f, out t, out n) == 1)
                    hits.Add(new RaycastHit(c, origin + dir * t, n, t));
            }
            SortByDistance(hits);
            return hits;
        }

        /// <summary>
        /// A sphere of radius moved along direction. With keepInitial, colliders it overlaps at the start are reported at
        /// distance 0 with point zero and the normal against the direction (as Unity's *CastAll); without, they are left out.
        /// </summary>
        public static List<RaycastHit> SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance, int layerMask, QueryTriggerInteraction q, bool keepInitial)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            if (direction.sqrMagnitude < 1e-12f || maxDistance < 0f || float.IsNaN(maxDistance)) return hits;
            Vector3 dir = direction.normalized;
            PhysicsShape sphere = PhysicsShape.Sphere(origin, radius);
            Bounds swept = SweptBounds(sphere.Aabb(), dir, maxDistance);
            foreach (Collider c in LiveColliders())
            {
                if (!Accepts(c, layerMask, q)) continue;
                PhysicsShape s = c.WorldShape();
                if (!swept.Intersects(s.Aabb())) continue;
                float t;
                Vector3 n, p;
                int r = PhysicsShape.Sweep(sphere, dir, maxDistance, s, true, out t, out n, out p);
                if (r == 1) hits.Add(new RaycastHit(c, p, n, t));
                else if (r == 2 && keepInitial) hits.Add(new RaycastHit(c, Vector3.zero, -dir, 0f));
            }
            SortByDistance(hits);
            return hits;
        }

        /// <summary>Accepted colliders overlapping the shape (touching counts).</summary>
        public static List<Collider> Overlap(PhysicsShape shape, int layerMask, QueryTriggerInteraction q)
        {
            List<Collider> found = new List<Collider>();
            Bounds box = shape.Aabb();
            box.Expand(2e-3f);
            foreach (Collider c in LiveColliders())
            {
                if (!Accepts(c, layerMask, q)) continue;
                PhysicsShape s = c.WorldShape();
                if (!box.Intersects(s.Aabb())) continue;
                Vector3 n, p;
                if (PhysicsShape.Gap(shape, s, out n, out p) <= 0f) found.Add(c);
            }
            return found;
        }

        static Bounds SweptBounds(Bounds start, Vector3 dir, float distance)
        {
            Bounds b = start;
            if (float.IsInfinity(distance) || distance > 1e6f) distance = 1e6f;
            b.Encapsulate(new Bounds(start.center + dir * distance, start.size));
            b.Expand(2e-3f);
            return b;
        }

        static void SortByDistance(List<RaycastHit> hits)
        {
            // stable, so equal distances keep registry order
            RaycastHit[] arr = hits.ToArray();
            int[] idx = new int[arr.Length];
            for (int i = 0; i < idx.Length; i++) idx[i] = i;
            Array.Sort(idx, (x, y) => { int c = arr[x].distance.CompareTo(arr[y].distance); return c != 0 ? c : x.CompareTo(y); });
            hits.Clear();
            foreach (int i in idx) hits.Add(arr[i]);
        }

        // ---------------------------------------------------------------- bodies

        /// <summary>The live colliders that belong to the body (its own object and children without a Rigidbody of their own).</summary>
        static List<Collider> BodyColliders(Rigidbody body, bool includeTriggers)
        {
            List<Collider> list = new List<Collider>();
            foreach (Collider c in body.GetComponentsInChildren<Collider>())
            {
                if (!IsLive(c)) continue;
                if (!includeTriggers && c.isTrigger) continue;
                if (!ReferenceEquals(c.attachedRigidbody, body)) continue;
                list.Add(c);
            }
            return list;
        }

        public static bool BodyBounds(Rigidbody body, out Bounds bounds)
        {
            bounds = new Bounds();
            bool any = false;
            if (body.gameObject == null) return false;
            foreach (Collider c in BodyColliders(body, false))
            {
                Bounds b = c.WorldShape().Aabb();
                if (!any) { bounds = b; any = true; }
                else bounds.Encapsulate(b);
            }
            return any;
        }

        public static float BodyVolume(Rigidbody body)
        {
            float volume = 0f;
            foreach (Collider c in BodyColliders(body, false))
            {
                PhysicsShape s = c.WorldShape();
                float r = s.radius;
                if (s.kind == ShapeKind.Sphere) volume += 4f / 3f * Mathf.PI * r * r * r;
                else if (s.kind == ShapeKind.Capsule) volume += 4f / 3f * Mathf.PI * r * r * r + Mathf.PI * r * r * (s.p1 - s.p0).magnitude;
                else volume += 8f * s.half.x * s.half.y * s.half.z;
            }
            return volume;
        }

        public static Vector3 BodyClosestPoint(Rigidbody body, Vector3 point)
        {
            float best = float.PositiveInfinity;
            Vector3 result = body.transform.position;
            foreach (Collider c in BodyColliders(body, false))
            {
                Vector3 p = c.WorldShape().ClosestPoint(point);
                float d = (p - point).sqrMagnitude;
                if (d < best) { best = d; result = p; }
            }
            return result;
        }

        /// <summary>
        /// Sweeps the body's non-trigger colliders along direction: every other accepted collider they would hit, nearest first
        /// (one hit per collider). Colliders overlapped at the start are not reported. immovableOnly keeps colliders without a
        /// Rigidbody or with a kinematic or position-frozen one.
        /// </summary>
        public static List<RaycastHit> SweepBody(Rigidbody body, Vector3 direction, float maxDistance, QueryTriggerInteraction q, bool immovableOnly, bool nearestOnly)
        {
            bool embedded;
            return SweepBody(body, direction, maxDistance, q, immovableOnly, nearestOnly, out embedded);
        }

        /// <summary>embedded: the body already overlaps one of the colliders looked at.</summary>
        static List<RaycastHit> SweepBody(Rigidbody body, Vector3 direction, float maxDistance, QueryTriggerInteraction q, bool immovableOnly, bool nearestOnly, out bool embedded)
        {
            embedded = false;
            List<RaycastHit> hits = new List<RaycastHit>();
            if (direction.sqrMagnitude < 1e-12f || maxDistance < 0f || float.IsNaN(maxDistance) || !body || body.gameObject == null) return hits;
            Vector3 dir = direction.normalized;
            List<Collider> own = BodyColliders(body, false);
            if (own.Count == 0) return hits;
            List<PhysicsShape> shapes = new List<PhysicsShape>();
            Bounds swept = new Bounds();
            for (int i = 0; i < own.Count; i++)
            {
                PhysicsShape s = own[i].WorldShape();
                shapes.Add(s);
                Bounds sb = SweptBounds(s.Aabb(), dir, maxDistance);
                if (i == 0) swept = sb; else swept.Encapsulate(sb);
            }
            Dictionary<Collider, RaycastHit> best = new Dictionary<Collider, RaycastHit>(ReferenceComparer<Collider>.Instance);
            List<Collider> order = new List<Collider>();
            foreach (Collider c in LiveColliders())
            {
                if (!Accepts(c, Physics.AllLayers, q)) continue;
                Rigidbody other = c.attachedRigidbody;
                if (ReferenceEquals(other, body)) continue;
                if (immovableOnly)
                {
                    if (c.isTrigger) continue;
                    if (other != null && !other.isKinematic && (other.constraints & RigidbodyConstraints.FreezePosition) != RigidbodyConstraints.FreezePosition) continue;
                }
                PhysicsShape s = c.WorldShape();
                if (!swept.Intersects(s.Aabb())) continue;
                for (int i = 0; i < shapes.Count; i++)
                {
                    if (ignored.Count > 0 && ignored.Contains(Key(own[i], c))) continue;
                    float t;
                    Vector3 n, p;
                    int r = PhysicsShape.Sweep(shapes[i], dir, maxDistance, s, immovableOnly, out t, out n, out p);
                    if (r == 2) embedded = true;
                    if (r != 1) continue;
                    RaycastHit prev;
                    if (best.TryGetValue(c, out prev))
                    {
                        if (t < prev.distance) best[c] = new RaycastHit(c, p, n, t);
                    }
                    else
                    {
                        best[c] = new RaycastHit(c, p, n, t);
                        order.Add(c);
                    }
                }
            }
            foreach (Collider c in order) hits.Add(best[c]);
            SortByDistance(hits);
            if (nearestOnly && hits.Count > 1) hits.RemoveRange(1, hits.Count - 1);
            return hits;
        }

        // ---------------------------------------------------------------- step

        static bool hooked;

        /// <summary>Called once from Physics' module initializer: runs Step on every fixed step of the engine.</summary>
        public static void Hook()
        {
            if (hooked) return;
            hooked = true;
            Engine.FixedStepped += Step;
            Engine.Resetting += Reset;
        }

        /// <summary>Engine.Reset: no colliders, bodies or contacts, and Unity's default settings.</summary>
        static void Reset()
        {
            Clear();
            Physics.gravity = new Vector3(0f, -9.81f, 0f);
            Physics.queriesHitTriggers = true;
        }

        public static void Step(float dt)
        {
            if (dt <= 0f) return;
            Compact();
            JointSolver.BeforeStep();
            foreach (Rigidbody body in bodies.ToArray())
            {
                if (!IsLive(body) || JointSolver.IsCarried(body)) continue;
                Integrate(body, dt);
            }
            JointSolver.AfterStep();
            UpdateContacts();
        }

        static void Integrate(Rigidbody body, float dt)
        {
            Transform t = body.transform;
            RigidbodyConstraints cons = body.constraints;
            // as Unity: a sleeping body moved by a script wakes up
            if (body.IsSleeping() && !body.isKinematic && (t.position != body.sleepPosition || t.rotation != body.sleepRotation)) body.WakeUp();
            if (body.isKinematic || body.IsSleeping())
            {
                ClearPending(body);
                body.stepVelocity = Vector3.zero;
                ApplyMoves(body, t);
                return;
            }
            float invMass = 1f / body.mass;
            Vector3 v = body.velocity;
            v += (body.pendingForce * invMass + body.pendingAcceleration) * dt + body.pendingImpulse * invMass + body.pendingVelocityChange;
            if (body.useGravity) v += Physics.gravity * dt;
            if (body.drag > 0f) v *= Math.Max(0f, 1f - body.drag * dt);

            Vector3 w = body.angularVelocity;
            Vector3 torque = body.pendingTorque * dt + body.pendingAngularImpulse;
            if (torque.sqrMagnitude > 0f)
            {
                // torque about world axes; the body's inertia taken along the same axes
                Vector3 inertia = body.inertiaTensor;
                w += Vector3.Scale(torque, new Vector3(InvOr0(inertia.x), InvOr0(inertia.y), InvOr0(inertia.z)));
            }
            w += body.pendingAngularAcceleration * dt + body.pendingAngularVelocityChange;
            if (body.angularDrag > 0f) w *= Math.Max(0f, 1f - body.angularDrag * dt);
            float maxW = body.maxAngularVelocity;
            if (w.sqrMagnitude > maxW * maxW) w = w.normalized * maxW;
            ClearPending(body);

            if ((cons & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0f;
            if ((cons & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0f;
            if ((cons & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0f;
            if ((cons & RigidbodyConstraints.FreezeRotationX) != 0) w.x = 0f;
            if ((cons & RigidbodyConstraints.FreezeRotationY) != 0) w.y = 0f;
            if ((cons & RigidbodyConstraints.FreezeRotationZ) != 0) w.z = 0f;

            body.stepVelocity = v;
            if (body.hasMovePosition || body.hasMoveRotation)
            {
                ApplyMoves(body, t);
            }
            Vector3 move = v * dt;
            if (move.sqrMagnitude > 0f)
            {
                if (body.detectCollisions) v = MoveWithStops(body, t, v, move);
                else t.position += move;
            }
            if (w.sqrMagnitude > 1e-12f)
            {
                float angle = w.magnitude * dt * Mathf.Rad2Deg;
                t.rotation = Quaternion.AngleAxis(angle, w.normalized) * t.rotation;
            }
            body.velocity = v;
            body.angularVelocity = w;
            // as Unity: a body that stays calm for a while falls asleep
            if (0.5f * (v.sqrMagnitude + w.sqrMagnitude) < body.sleepThreshold)
            {
                if (++body.calmSteps >= StepsToSleep) body.Sleep();
            }
            else body.calmSteps = 0;
        }

        /// <summary>Fixed steps (of 0.02 s) a calm body takes to fall asleep.</summary>
        const int StepsToSleep = 20;

        static float InvOr0(float x) { return x > 1e-9f ? 1f / x : 0f; }

        static void ApplyMoves(Rigidbody body, Transform t)
        {
            if (body.hasMovePosition) { t.position = body.movePosition; body.hasMovePosition = false; }
            if (body.hasMoveRotation) { t.rotation = body.moveRotation; body.hasMoveRotation = false; }
        }

        public static void ClearPending(Rigidbody body)
        {
            body.pendingForce = Vector3.zero;
            body.pendingAcceleration = Vector3.zero;
            body.pendingImpulse = Vector3.zero;
            body.pendingVelocityChange = Vector3.zero;
            body.pendingTorque = Vector3.zero;
            body.pendingAngularAcceleration = Vector3.zero;
            body.pendingAngularImpulse = Vector3.zero;
            body.pendingAngularVelocityChange = Vector3.zero;
        }

        /// <summary>
        /// Moves the body by move, stopping at immovable colliders and sliding along them; returns the velocity left.
        /// A body already sunk into an immovable collider sinks no further along gravity (it may still move across or up).
        /// </summary>
        static Vector3 MoveWithStops(Rigidbody body, Transform t, Vector3 v, Vector3 move)
        {
            Vector3 down = Physics.gravity.sqrMagnitude > 0f ? Physics.gravity.normalized : Vector3.down;
            bool unsunk = false;
            for (int iter = 0; iter < 4; iter++)
            {
                float dist = move.magnitude;
                if (dist < 1e-7f) break;
                Vector3 dir = move / dist;
                bool embedded;
                List<RaycastHit> hit = SweepBody(body, dir, dist, QueryTriggerInteraction.Ignore, true, true, out embedded);
                if (embedded && !unsunk && Vector3.Dot(move, down) > 0f)
                {
                    unsunk = true;
                    move -= down * Vector3.Dot(move, down);
                    float vd = Vector3.Dot(v, down);
                    if (vd > 0f) v -= down * vd;
                    continue;
                }
                if (hit.Count == 0)
                {
                    t.position += move;
                    break;
                }
                float go = Math.Max(0f, hit[0].distance - StopBackoff);
                t.position += dir * go;
                Vector3 n = hit[0].normal;
                float vn = Vector3.Dot(v, n);
                if (vn < 0f) v -= n * vn;
                move = dir * (dist - go);
                float mn = Vector3.Dot(move, n);
                if (mn < 0f) move -= n * mn;
            }
            return v;
        }

        // ---------------------------------------------------------------- contacts and messages

        static void UpdateContacts()
        {
            List<ColliderEntry> entries = new List<ColliderEntry>(colliders.Count);
            Vector3 lo = Vector3.positiveInfinity, hi = Vector3.negativeInfinity;
            foreach (Collider c in colliders)
            {
                if (!IsLive(c)) continue;
                ColliderEntry e = new ColliderEntry();
                e.collider = c;
                e.body = c.attachedRigidbody;
                if (e.body != null && (!e.body.detectCollisions || !IsLive(e.body))) continue;
                e.dynamic = e.body != null && !e.body.isKinematic;
                e.awake = e.body != null && (e.body.isKinematic || !e.body.IsSleeping());
                e.trigger = c.isTrigger;
                e.shape = c.WorldShape();
                Bounds box = e.shape.Aabb();
                Vector3 bmin = box.min, bmax = box.max;
                e.min0 = bmin.x - ContactOffset; e.max0 = bmax.x + ContactOffset;
                e.min1 = bmin.y - ContactOffset; e.max1 = bmax.y + ContactOffset;
                e.min2 = bmin.z - ContactOffset; e.max2 = bmax.z + ContactOffset;
                lo = Vector3.Min(lo, box.center); hi = Vector3.Max(hi, box.center);
                entries.Add(e);
            }
            // sweep and prune along the axis the colliders spread most on
            Vector3 spread = hi - lo;
            int axis = spread.x >= spread.y && spread.x >= spread.z ? 0 : (spread.y >= spread.z ? 1 : 2);
            foreach (ColliderEntry e in entries)
            {
                if (axis == 1) { Swap(ref e.min0, ref e.min1); Swap(ref e.max0, ref e.max1); }
                else if (axis == 2) { Swap(ref e.min0, ref e.min2); Swap(ref e.max0, ref e.max2); }
            }
            entries.Sort((p, q) => p.min0.CompareTo(q.min0));
            Dictionary<long, ContactState> now = new Dictionary<long, ContactState>(contacts.Count, PairKeyComparer.Instance);
            for (int i = 0; i < entries.Count; i++)
            {
                ColliderEntry a = entries[i];
                for (int j = i + 1; j < entries.Count; j++)
                {
                    ColliderEntry b = entries[j];
                    if (b.min0 > a.max0) break;
                    // a trigger pair needs a Rigidbody on one side, a collision pair a non-kinematic one
                    bool trigger = a.trigger || b.trigger;
                    if (trigger ? a.body == null && b.body == null : !a.dynamic && !b.dynamic) continue;
                    if (b.min1 > a.max1 || b.max1 < a.min1 || b.min2 > a.max2 || b.max2 < a.min2) continue;
                    if (a.body != null && ReferenceEquals(a.body, b.body)) continue;
                    long key = Key(a.collider, b.collider);
                    if (ignored.Count > 0 && ignored.Contains(key)) continue;
                    if (!a.awake && !b.awake)
                    {
                        // as Unity: pairs of sleeping bodies (and the static colliders they rest on) keep their state, without stay messages
                        ContactState kept;
                        if (contacts.TryGetValue(key, out kept)) { now[key] = kept; kept.asleep = true; }
                        continue;
                    }
                    Vector3 n, p;
                    float gap = PhysicsShape.Gap(a.shape, b.shape, out n, out p);
                    if (trigger ? gap >= 0f : gap >= ContactOffset) continue;
                    ContactState st = new ContactState();
                    bool aFirst = a.collider.GetInstanceID() < b.collider.GetInstanceID();
                    ColliderEntry first = aFirst ? a : b, second = aFirst ? b : a;
                    st.a = first.collider;
                    st.b = second.collider;
                    st.bodyA = first.body;
                    st.bodyB = second.body;
                    st.trigger = trigger;
                    st.normal = aFirst ? n : -n;
                    st.point = p;
                    st.separation = gap;
                    st.velocityA = VelocityOf(first.body);
                    st.velocityB = VelocityOf(second.body);
                    now[key] = st;
                }
            }
            Dictionary<long, ContactState> before = contacts;
            contacts = now;
            foreach (var kv in now)
            {
                ContactState old;
                if (kv.Value.asleep) continue;
                bool had = before.TryGetValue(kv.Key, out old) && old.trigger == kv.Value.trigger;
                // a sleeping body touched anew by a moving one wakes up
                if (!had && !kv.Value.trigger) WakeByContact(kv.Value);
                Notify(kv.Value, had ? 1 : 0);
            }
            foreach (var kv in before)
            {
                ContactState cur;
                if (now.TryGetValue(kv.Key, out cur) && cur.trigger == kv.Value.trigger) continue;
                // a sleeping body that loses a contact (its support moved or went) wakes up
                if (!kv.Value.trigger)
                {
                    Wake(kv.Value.bodyA);
                    Wake(kv.Value.bodyB);
                }
                // as Unity: no exit message for a collider that was destroyed, disabled or deactivated
                if (!IsLive(kv.Value.a) || !IsLive(kv.Value.b)) continue;
                Notify(kv.Value, 2);
            }
        }

        static void Wake(Rigidbody body)
        {
            if (body != null && body && !body.isKinematic && body.IsSleeping()) body.WakeUp();
        }

        static bool Moving(Rigidbody body)
        {
            return body != null && !body.isKinematic && !body.IsSleeping() && body.stepVelocity.sqrMagnitude > 1e-6f;
        }

        static void WakeByContact(ContactState st)
        {
            if (Moving(st.bodyA)) Wake(st.bodyB);
            if (Moving(st.bodyB)) Wake(st.bodyA);
        }

        static void Swap(ref float x, ref float y) { float t = x; x = y; y = t; }

        static Vector3 VelocityOf(Rigidbody body)
        {
            if (body == null || body.isKinematic) return Vector3.zero;
            return body.stepVelocity;
        }

        static readonly string[] TriggerMessages = { "OnTriggerEnter", "OnTriggerStay", "OnTriggerExit" };
        static readonly string[] CollisionMessages = { "OnCollisionEnter", "OnCollisionStay", "OnCollisionExit" };

        /// <summary>phase: 0 enter, 1 stay, 2 exit.</summary>
        static void Notify(ContactState st, int phase)
        {
            if (st.trigger)
            {
                string msg = TriggerMessages[phase];
                if (Listens(st.a, st.bodyA, msg)) SendBoth(st.a, st.bodyA, msg, st.b);
                if (!IsLive(st.a) || !IsLive(st.b)) return;
                if (Listens(st.b, st.bodyB, msg)) SendBoth(st.b, st.bodyB, msg, st.a);
                return;
            }
            string cmsg = CollisionMessages[phase];
            bool toA = Listens(st.a, st.bodyA, cmsg), toB = Listens(st.b, st.bodyB, cmsg);
            if (!toA && !toB) return;
            Vector3 impulse = Impulse(st);
            if (toA)
            {
                ContactPoint[] forA = { new ContactPoint(st.point, st.normal, st.a, st.b, st.separation) };
                SendBoth(st.a, st.bodyA, cmsg, new Collision(st.b, st.velocityB - st.velocityA, impulse, forA));
            }
            if (!IsLive(st.a) || !IsLive(st.b)) return;
            if (toB)
            {
                ContactPoint[] forB = { new ContactPoint(st.point, -st.normal, st.b, st.a, st.separation) };
                SendBoth(st.b, st.bodyB, cmsg, new Collision(st.a, st.velocityA - st.velocityB, -impulse, forB));
            }
        }

        /// <summary>Whether a MonoBehaviour on the collider's or its Rigidbody's object has the message.</summary>
        static bool Listens(Collider c, Rigidbody body, string message)
        {
            return Listens(c.gameObject, message) || (body != null && Listens(body.gameObject, message));
        }

        static bool Listens(GameObject go, string message)
        {
            if (go == null) return false;
            foreach (Component comp in go.components)
                if (comp is MonoBehaviour && Messages.Has(comp.GetType(), message)) return true;
            return false;
        }

        /// <summary>The impulse on a that stops the approach along the normal (inelastic): effective mass times closing speed.</summary>
        static Vector3 Impulse(ContactState st)
        {
            float closing = -Vector3.Dot(st.velocityA - st.velocityB, st.normal);
            if (closing <= 0f) return Vector3.zero;
            float invA = InverseMass(st.bodyA), invB = InverseMass(st.bodyB);
            if (invA + invB <= 0f) return Vector3.zero;
            return st.normal * (closing / (invA + invB));
        }

        /// <summary>0 for no body, a kinematic one or one frozen in place (they do not give way).</summary>
        static float InverseMass(Rigidbody body)
        {
            if (body == null || !body || body.isKinematic) return 0f;
            if ((body.constraints & RigidbodyConstraints.FreezePosition) == RigidbodyConstraints.FreezePosition) return 0f;
            return 1f / body.mass;
        }

        /// <summary>The message goes to the collider's object, and to its Rigidbody's object when that is another one.</summary>
        static void SendBoth(Collider c, Rigidbody body, string message, object arg)
        {
            GameObject go = c.gameObject;
            if (go != null) Engine.Send(go, message, arg);
            if (body != null && body.gameObject != null && !ReferenceEquals(body.gameObject, go)) Engine.Send(body.gameObject, message, arg);
        }
    }
}
