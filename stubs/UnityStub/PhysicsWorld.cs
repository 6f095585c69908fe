// Stand-in helper (not Unity API): the registry of live colliders and bodies, the queries over their world shapes,
// and the fixed step (bodies move by velocity, forces and gravity and stop at the colliders in their way, pushing bodies that
// give way; joints; trigger/collision messages).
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

        /// <summary>Forgets every collider, body, ignored pair, contact and the last step's entries (a scene load).</summary>
        public static void Clear()
        {
            colliders.Clear(); colliderSet.Clear(); collidersDirty = false;
            bodies.Clear(); bodySet.Clear(); bodiesDirty = false;
            ignored.Clear();
            contacts.Clear();
            entries.Clear(); grid.Clear(); moved.Clear(); met.Clear();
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
        /// (one hit per collider). Colliders overlapped at the start are not reported.
        /// </summary>
        public static List<RaycastHit> SweepBody(Rigidbody body, Vector3 direction, float maxDistance, QueryTriggerInteraction q, bool nearestOnly)
        {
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
                PhysicsShape s = c.WorldShape();
                if (!swept.Intersects(s.Aabb())) continue;
                for (int i = 0; i < shapes.Count; i++)
                {
                    if (ignored.Count > 0 && ignored.Contains(Key(own[i], c))) continue;
                    float t;
                    Vector3 n, p;
                    if (PhysicsShape.Sweep(shapes[i], dir, maxDistance, s, false, out t, out n, out p) != 1) continue;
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

        // The step's live colliders; the solid ones in the broad phase, and by the body whose motion moves them.
        static readonly List<ColliderEntry> entries = new List<ColliderEntry>();
        static readonly ColliderGrid grid = new ColliderGrid();
        static readonly Dictionary<Rigidbody, List<ColliderEntry>> moved = new Dictionary<Rigidbody, List<ColliderEntry>>(ReferenceComparer<Rigidbody>.Instance);
        static readonly List<ColliderEntry> near = new List<ColliderEntry>();
        // The solid pairs that met in the step (mover's collider first).
        static readonly List<KeyValuePair<ColliderEntry, ColliderEntry>> met = new List<KeyValuePair<ColliderEntry, ColliderEntry>>();

        public static void Step(float dt)
        {
            if (dt <= 0f) return;
            Compact();
            JointSolver.BeforeStep();
            TakeEntries();
            foreach (Rigidbody body in bodies.ToArray())
            {
                if (!IsLive(body) || JointSolver.IsCarried(body)) continue;
                Integrate(body, dt);
            }
            JointSolver.AfterStep();
            foreach (ColliderEntry e in entries)
                if (e.body != null) SetShape(e, e.collider.WorldShape());
            UpdateContacts();
        }

        static void TakeEntries()
        {
            entries.Clear();
            grid.Clear();
            moved.Clear();
            met.Clear();
            foreach (Collider c in colliders)
            {
                if (!IsLive(c)) continue;
                ColliderEntry e = new ColliderEntry();
                e.collider = c;
                e.body = c.attachedRigidbody;
                if (e.body != null && (!e.body.detectCollisions || !IsLive(e.body))) continue;
                e.trigger = c.isTrigger;
                SetShape(e, c.WorldShape());
                entries.Add(e);
                if (e.trigger) continue;
                grid.Add(e);
                if (e.body == null) continue;
                e.mover = JointSolver.Mover(e.body);
                if (e.mover == null) continue;
                List<ColliderEntry> list;
                if (!moved.TryGetValue(e.mover, out list)) moved[e.mover] = list = new List<ColliderEntry>();
                list.Add(e);
            }
        }

        static void SetShape(ColliderEntry e, PhysicsShape s)
        {
            e.shape = s;
            Bounds b = s.Aabb();
            e.lo = b.min;
            e.hi = b.max;
        }

        /// <summary>The body's own colliders where its transform is now (after a scripted move or a turn).</summary>
        static void Reshape(Rigidbody body)
        {
            List<ColliderEntry> own;
            if (!moved.TryGetValue(body, out own)) return;
            foreach (ColliderEntry e in own)
            {
                if (!ReferenceEquals(e.body, body)) continue;
                SetShape(e, e.collider.WorldShape());
                grid.Moved(e);
            }
        }

        /// <summary>The body and the colliders it moves (its own and those of the bodies its fixed joints carry) go by d.</summary>
        static void Shift(Transform t, List<ColliderEntry> own, Vector3 d)
        {
            t.position += d;
            foreach (ColliderEntry e in own)
            {
                e.shape.center += d;
                e.shape.p0 += d;
                e.shape.p1 += d;
                e.lo += d;
                e.hi += d;
                grid.Moved(e);
            }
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
                if (ApplyMoves(body, t)) Reshape(body);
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
            if (ApplyMoves(body, t)) Reshape(body);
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
                Reshape(body);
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

        /// <summary>Returns whether there was a move.</summary>
        static bool ApplyMoves(Rigidbody body, Transform t)
        {
            if (!body.hasMovePosition && !body.hasMoveRotation) return false;
            if (body.hasMovePosition) { t.position = body.movePosition; body.hasMovePosition = false; }
            if (body.hasMoveRotation) { t.rotation = body.moveRotation; body.hasMoveRotation = false; }
            return true;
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
        /// Moves the body by move, stopping at the solid colliders in its way and sliding along them; returns the velocity left.
        /// A body that gives way is pushed: the two share their momentum along the contact by mass (inelastic, as the engine's
        /// default material). One that does not (no body, kinematic, frozen in place, carried by the world, or resting along the
        /// push on one of these) stops the body as a wall. A body already sunk into an immovable collider sinks no further along
        /// gravity (it may still move across or up); colliders overlapped at the start are passed through.
        /// </summary>
        static Vector3 MoveWithStops(Rigidbody body, Transform t, Vector3 v, Vector3 move)
        {
            List<ColliderEntry> own;
            if (!moved.TryGetValue(body, out own))
            {
                t.position += move;
                return v;
            }
            Vector3 down = Physics.gravity.sqrMagnitude > 0f ? Physics.gravity.normalized : Vector3.down;
            bool unsunk = false;
            for (int iter = 0; iter < 4; iter++)
            {
                float dist = move.magnitude;
                if (dist < 1e-7f) break;
                Vector3 dir = move / dist;
                ColliderEntry mine, hit;
                float at;
                Vector3 n;
                bool embedded;
                bool any = SweepMoved(body, own, dir, dist, out mine, out hit, out at, out n, out embedded);
                if (embedded && !unsunk && Vector3.Dot(move, down) > 0f)
                {
                    unsunk = true;
                    move -= down * Vector3.Dot(move, down);
                    float vd = Vector3.Dot(v, down);
                    if (vd > 0f) v -= down * vd;
                    continue;
                }
                if (!any)
                {
                    Shift(t, own, move);
                    break;
                }
                float go = Math.Max(0f, at - StopBackoff);
                Shift(t, own, dir * go);
                met.Add(new KeyValuePair<ColliderEntry, ColliderEntry>(mine, hit));
                if (GivesWay(hit.mover, -n, 0)) v = Push(body, v, hit.mover, n);
                else
                {
                    float vn = Vector3.Dot(v, n);
                    if (vn < 0f) v -= n * vn;
                }
                move = dir * (dist - go);
                float mn = Vector3.Dot(move, n);
                if (mn < 0f) move -= n * mn;
            }
            return v;
        }

        /// <summary>
        /// The nearest solid collider (hit) that the colliders moved with the body (mine the one of them) meet along dir within
        /// dist (at: how far; n: its surface normal facing them). embedded: they overlap an immovable one at the start.
        /// </summary>
        static bool SweepMoved(Rigidbody body, List<ColliderEntry> own, Vector3 dir, float dist, out ColliderEntry mine, out ColliderEntry hit, out float at, out Vector3 n, out bool embedded)
        {
            mine = null;
            hit = null;
            at = float.PositiveInfinity;
            n = Vector3.zero;
            embedded = false;
            Vector3 step = dir * dist, pad = new Vector3(2e-3f, 2e-3f, 2e-3f);
            Vector3 lo = Vector3.positiveInfinity, hi = Vector3.negativeInfinity;
            foreach (ColliderEntry e in own)
            {
                lo = Vector3.Min(lo, e.lo);
                hi = Vector3.Max(hi, e.hi);
            }
            grid.Query(Vector3.Min(lo, lo + step) - pad, Vector3.Max(hi, hi + step) + pad, near);
            foreach (ColliderEntry c in near)
            {
                if (ReferenceEquals(c.mover, body)) continue;
                bool immovable = !Movable(c.mover);
                foreach (ColliderEntry e in own)
                {
                    Vector3 elo = Vector3.Min(e.lo, e.lo + step) - pad, ehi = Vector3.Max(e.hi, e.hi + step) + pad;
                    if (c.lo.x > ehi.x || c.hi.x < elo.x || c.lo.y > ehi.y || c.hi.y < elo.y || c.lo.z > ehi.z || c.hi.z < elo.z) continue;
                    if (ignored.Count > 0 && ignored.Contains(Key(e.collider, c.collider))) continue;
                    if (JointSolver.KeptApart(e.body, c.body)) continue;
                    float d;
                    Vector3 normal, p;
                    int r = PhysicsShape.Sweep(e.shape, dir, dist, c.shape, true, out d, out normal, out p);
                    if (r == 2 && immovable) embedded = true;
                    if (r != 1 || d >= at) continue;
                    at = d;
                    n = normal;
                    mine = e;
                    hit = c;
                }
            }
            return hit != null;
        }

        /// <summary>A body the step moves that is not kept in place.</summary>
        static bool Movable(Rigidbody body)
        {
            return body != null && !body.isKinematic && (body.constraints & RigidbodyConstraints.FreezePosition) != RigidbodyConstraints.FreezePosition
                && !JointSolver.IsCarried(body);
        }

        /// <summary>Whether the body can be pushed along d: it is movable and does not rest against something that cannot give way there.</summary>
        static bool GivesWay(Rigidbody body, Vector3 d, int depth)
        {
            List<ColliderEntry> own;
            if (!Movable(body)) return false;
            if (depth >= 8 || !moved.TryGetValue(body, out own)) return true;
            ColliderEntry mine, hit;
            float at;
            Vector3 n;
            bool embedded;
            bool any = SweepMoved(body, own, d, ContactOffset, out mine, out hit, out at, out n, out embedded);
            if (embedded && Vector3.Dot(d, Physics.gravity) > 0f) return false;
            return !any || GivesWay(hit.mover, d, depth + 1);
        }

        /// <summary>The inelastic push along n (facing the body) between the body moving at v and other; returns the body's velocity after it.</summary>
        static Vector3 Push(Rigidbody body, Vector3 v, Rigidbody other, Vector3 n)
        {
            float closing = Vector3.Dot(v - other.velocity, n);
            if (closing >= 0f) return v;
            float invA = 1f / body.mass, invB = 1f / other.mass;
            float j = -closing / (invA + invB);
            other.velocity -= n * (j * invB);
            other.WakeUp();
            return v + n * (j * invA);
        }

        // ---------------------------------------------------------------- contacts and messages

        static void UpdateContacts()
        {
            Vector3 lo = Vector3.positiveInfinity, hi = Vector3.negativeInfinity;
            foreach (ColliderEntry e in entries)
            {
                e.dynamic = e.body != null && !e.body.isKinematic;
                e.awake = e.body != null && (e.body.isKinematic || !e.body.IsSleeping());
                e.min0 = e.lo.x - ContactOffset; e.max0 = e.hi.x + ContactOffset;
                e.min1 = e.lo.y - ContactOffset; e.max1 = e.hi.y + ContactOffset;
                e.min2 = e.lo.z - ContactOffset; e.max2 = e.hi.z + ContactOffset;
                Vector3 center = (e.lo + e.hi) * 0.5f;
                lo = Vector3.Min(lo, center); hi = Vector3.Max(hi, center);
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
                    if (JointSolver.KeptApart(a.body, b.body)) continue;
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
                    now[key] = Contact(a, b, trigger, gap, n, p);
                }
            }
            // a pair that met in the step touches, though the push may have parted it again by the step's end
            foreach (KeyValuePair<ColliderEntry, ColliderEntry> m in met)
            {
                long key = Key(m.Key.collider, m.Value.collider);
                if (now.ContainsKey(key)) continue;
                Vector3 n, p;
                float gap = PhysicsShape.Gap(m.Key.shape, m.Value.shape, out n, out p);
                now[key] = Contact(m.Key, m.Value, false, gap, n, p);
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

        /// <summary>The pair's state, lower instance id first (n points from b towards a).</summary>
        static ContactState Contact(ColliderEntry a, ColliderEntry b, bool trigger, float gap, Vector3 n, Vector3 p)
        {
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
            return st;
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
