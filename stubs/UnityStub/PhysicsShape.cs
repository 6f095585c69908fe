// Stand-in helper (not Unity API): one collider's shape in world space (oriented box, sphere or capsule) and its ray/overlap/sweep tests.
using System;
using UnityEngine;

namespace UnityStub
{
    internal struct PhysicsShape
    {
        /// <summary>Touching within this distance is not overlapping (sweeps and initial-overlap checks).</summary>
        public const float Skin = 1e-4f;

        public ShapeKind kind;
        public Vector3 center;
        // Box and capsule frame: unit axes.
        public Vector3 ax, ay, az;
        // Box half extents along ax, ay, az.
        public Vector3 half;
        // Sphere and capsule radius.
        public float radius;
        // Capsule segment ends.
        public Vector3 p0, p1;

        public static PhysicsShape Box(Vector3 center, Quaternion rotation, Vector3 halfExtents)
        {
            PhysicsShape s = new PhysicsShape();
            s.kind = ShapeKind.Box;
            s.center = center;
            s.ax = rotation * Vector3.right;
            s.ay = rotation * Vector3.up;
            s.az = rotation * Vector3.forward;
            s.half = new Vector3(Math.Abs(halfExtents.x), Math.Abs(halfExtents.y), Math.Abs(halfExtents.z));
            return s;
        }

        public static PhysicsShape Sphere(Vector3 center, float radius)
        {
            PhysicsShape s = new PhysicsShape();
            s.kind = ShapeKind.Sphere;
            s.center = center;
            s.radius = Math.Abs(radius);
            s.ax = Vector3.right; s.ay = Vector3.up; s.az = Vector3.forward;
            s.half = new Vector3(s.radius, s.radius, s.radius);
            return s;
        }

        /// <summary>A capsule along the rotated axis <paramref name="direction"/> (0 x, 1 y, 2 z), total length <paramref name="height"/>.</summary>
        public static PhysicsShape Capsule(Vector3 center, Quaternion rotation, int direction, float radius, float height)
        {
            PhysicsShape s = new PhysicsShape();
            s.kind = ShapeKind.Capsule;
            s.center = center;
            s.radius = Math.Abs(radius);
            Vector3 x = rotation * Vector3.right, y = rotation * Vector3.up, z = rotation * Vector3.forward;
            // The frame's y axis is the capsule's axis.
            if (direction == 0) { s.ax = y; s.ay = x; s.az = -z; }
            else if (direction == 2) { s.ax = x; s.ay = z; s.az = -y; }
            else { s.ax = x; s.ay = y; s.az = z; }
            float halfSeg = Math.Max(0f, Math.Abs(height) / 2f - s.radius);
            s.p0 = center - s.ay * halfSeg;
            s.p1 = center + s.ay * halfSeg;
            s.half = new Vector3(s.radius, halfSeg + s.radius, s.radius);
            return s;
        }

        /// <summary>The shape carried along as its transform moves to <paramref name="position"/> and <paramref name="rotation"/>.</summary>
        public PhysicsShape Moved(Transform t, Vector3 position, Quaternion rotation)
        {
            Quaternion q = rotation * Quaternion.Inverse(t.rotation);
            PhysicsShape s = this;
            s.center = position + q * (center - t.position);
            s.p0 = position + q * (p0 - t.position);
            s.p1 = position + q * (p1 - t.position);
            s.ax = q * ax; s.ay = q * ay; s.az = q * az;
            return s;
        }

        /// <summary>The shape as an oriented box (exact for boxes, enclosing for the others).</summary>
        public PhysicsShape AsBox()
        {
            if (kind == ShapeKind.Box) return this;
            PhysicsShape s = this;
            s.kind = ShapeKind.Box;
            return s;
        }

        public Bounds Aabb()
        {
            Vector3 e;
            if (kind == ShapeKind.Sphere) e = new Vector3(radius, radius, radius);
            else
            {
                e = new Vector3(
                    Math.Abs(ax.x) * half.x + Math.Abs(ay.x) * half.y + Math.Abs(az.x) * half.z,
                    Math.Abs(ax.y) * half.x + Math.Abs(ay.y) * half.y + Math.Abs(az.y) * half.z,
                    Math.Abs(ax.z) * half.x + Math.Abs(ay.z) * half.y + Math.Abs(az.z) * half.z);
            }
            return new Bounds(center, e * 2f);
        }

        Vector3 ToLocal(Vector3 v) { return new Vector3(Vector3.Dot(v, ax), Vector3.Dot(v, ay), Vector3.Dot(v, az)); }
        Vector3 ToWorld(Vector3 v) { return ax * v.x + ay * v.y + az * v.z; }

        public Vector3 ClosestPoint(Vector3 p)
        {
            switch (kind)
            {
                case ShapeKind.Sphere:
                {
                    Vector3 d = p - center;
                    float m = d.magnitude;
                    return m <= radius ? p : center + d * (radius / m);
                }
                case ShapeKind.Capsule:
                {
                    Vector3 c = ClosestOnSegment(p0, p1, p);
                    Vector3 d = p - c;
                    float m = d.magnitude;
                    return m <= radius ? p : c + d * (radius / m);
                }
                default:
                {
                    Vector3 l = ToLocal(p - center);
                    l = new Vector3(Math.Clamp(l.x, -half.x, half.x), Math.Clamp(l.y, -half.y, half.y), Math.Clamp(l.z, -half.z, half.z));
                    return center + ToWorld(l);
                }
            }
        }

        /// <summary>Distance from the point to the surface: positive outside, negative inside.</summary>
        public float SignedDistance(Vector3 p, out Vector3 normal)
        {
            switch (kind)
            {
                case ShapeKind.Sphere:
                {
                    Vector3 d = p - center;
                    float m = d.magnitude;
                    normal = m > 1e-9f ? d / m : Vector3.up;
                    return m - radius;
                }
                case ShapeKind.Capsule:
                {
                    Vector3 d = p - ClosestOnSegment(p0, p1, p);
                    float m = d.magnitude;
                    normal = m > 1e-9f ? d / m : ax;
                    return m - radius;
                }
                default:
                {
                    Vector3 l = ToLocal(p - center);
                    Vector3 q = new Vector3(Math.Abs(l.x) - half.x, Math.Abs(l.y) - half.y, Math.Abs(l.z) - half.z);
                    if (q.x <= 0f && q.y <= 0f && q.z <= 0f)
                    {
                        // inside: the nearest face
                        int i = q.x >= q.y && q.x >= q.z ? 0 : (q.y >= q.z ? 1 : 2);
                        normal = Axis(i) * (l[i] >= 0f ? 1f : -1f);
                        return q[i];
                    }
                    Vector3 o = new Vector3(Math.Max(q.x, 0f) * Math.Sign(l.x), Math.Max(q.y, 0f) * Math.Sign(l.y), Math.Max(q.z, 0f) * Math.Sign(l.z));
                    Vector3 w = ToWorld(o);
                    float m = w.magnitude;
                    normal = w / m;
                    return m;
                }
            }
        }

        Vector3 Axis(int i) { return i == 0 ? ax : (i == 1 ? ay : az); }

        public static Vector3 ClosestOnSegment(Vector3 a, Vector3 b, Vector3 p)
        {
            Vector3 ab = b - a;
            float len2 = ab.sqrMagnitude;
            if (len2 < 1e-12f) return a;
            float t = Math.Clamp(Vector3.Dot(p - a, ab) / len2, 0f, 1f);
            return a + ab * t;
        }

        /// <summary>Closest points between segments p1-q1 and p2-q2.</summary>
        static void ClosestSegmentSegment(Vector3 p1, Vector3 q1, Vector3 p2, Vector3 q2, out Vector3 c1, out Vector3 c2)
        {
            Vector3 d1 = q1 - p1, d2 = q2 - p2, r = p1 - p2;
            float a = d1.sqrMagnitude, e = d2.sqrMagnitude, f = Vector3.Dot(d2, r);
            float s, t;
            if (a <= 1e-12f && e <= 1e-12f) { c1 = p1; c2 = p2; return; }
            if (a <= 1e-12f) { s = 0f; t = Math.Clamp(f / e, 0f, 1f); }
            else
            {
                float c = Vector3.Dot(d1, r);
                if (e <= 1e-12f) { t = 0f; s = Math.Clamp(-c / a, 0f, 1f); }
                else
                {
                    float b = Vector3.Dot(d1, d2), denom = a * e - b * b;
                    s = denom > 1e-12f ? Math.Clamp((b * f - c * e) / denom, 0f, 1f) : 0f;
                    t = (b * s + f) / e;
                    if (t < 0f) { t = 0f; s = Math.Clamp(-c / a, 0f, 1f); }
                    else if (t > 1f) { t = 1f; s = Math.Clamp((b - c) / a, 0f, 1f); }
                }
            }
            c1 = p1 + d1 * s;
            c2 = p2 + d2 * t;
        }

        // ---------------------------------------------------------------- rays

        /// <summary>
        /// The ray o + d*t (d unit) against this shape grown by <paramref name="inflate"/>.
        /// Returns 0 for a miss, 1 for a hit at t in [0, maxT] with the outward normal, 2 when o starts inside
        /// (deeper than <paramref name="insideTolerance"/>).
        /// </summary>
        public int Ray(Vector3 o, Vector3 d, float maxT, float inflate, float insideTolerance, out float t, out Vector3 normal)
        {
            t = 0f;
            normal = Vector3.zero;
            switch (kind)
            {
                case ShapeKind.Sphere:
                    return RaySphere(center, radius + inflate, o, d, maxT, insideTolerance, out t, out normal);
                case ShapeKind.Capsule:
                {
                    float r = radius + inflate;
                    Vector3 n;
                    SignedDistanceCapsule(o, r, out float sd, out n);
                    if (sd < -insideTolerance) return 2;
                    bool hit = false;
                    float best = float.PositiveInfinity;
                    float tt; Vector3 nn;
                    if (RaySphere(p0, r, o, d, maxT, float.PositiveInfinity, out tt, out nn) == 1 && tt < best) { best = tt; normal = nn; hit = true; }
                    if (RaySphere(p1, r, o, d, maxT, float.PositiveInfinity, out tt, out nn) == 1 && tt < best) { best = tt; normal = nn; hit = true; }
                    // the cylinder between the caps
                    Vector3 axis = p1 - p0;
                    float len = axis.magnitude;
                    if (len > 1e-9f)
                    {
                        Vector3 u = axis / len;
                        Vector3 m = o - p0;
                        Vector3 dp = d - u * Vector3.Dot(d, u);
                        Vector3 mp = m - u * Vector3.Dot(m, u);
                        float a = dp.sqrMagnitude, b = 2f * Vector3.Dot(dp, mp), c = mp.sqrMagnitude - r * r;
                        if (a > 1e-12f)
                        {
                            float disc = b * b - 4f * a * c;
                            if (disc >= 0f)
                            {
                                float t0 = (-b - (float)Math.Sqrt(disc)) / (2f * a);
                                if (t0 < 0f && c <= 0f) t0 = 0f;
                                if (t0 >= 0f && t0 <= maxT && t0 < best)
                                {
                                    Vector3 hp = o + d * t0;
                                    float along = Vector3.Dot(hp - p0, u);
                                    if (along >= 0f && along <= len)
                                    {
                                        best = t0;
                                        Vector3 radial = hp - (p0 + u * along);
                                        normal = radial.sqrMagnitude > 1e-12f ? radial.normalized : -d;
                                        hit = true;
                                    }
                                }
                            }
                        }
                    }
                    if (!hit) return 0;
                    t = best;
                    return 1;
                }
                default:
                {
                    Vector3 h = half + new Vector3(inflate, inflate, inflate);
                    Vector3 lo = ToLocal(o - center), ld = ToLocal(d);
                    if (Math.Abs(lo.x) < h.x - insideTolerance && Math.Abs(lo.y) < h.y - insideTolerance && Math.Abs(lo.z) < h.z - insideTolerance)
                        return 2;
                    float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
                    int axis = -1;
                    float sign = 1f;
                    for (int i = 0; i < 3; i++)
                    {
                        float oi = lo[i], di = ld[i], hi = h[i];
                        if (Math.Abs(di) < 1e-9f)
                        {
                            if (oi < -hi || oi > hi) return 0;
                            continue;
                        }
                        float t1 = (-hi - oi) / di, t2 = (hi - oi) / di;
                        float s = -1f;
                        if (t1 > t2) { float x = t1; t1 = t2; t2 = x; s = 1f; }
                        if (t1 > tmin) { tmin = t1; axis = i; sign = s; }
                        if (t2 < tmax) tmax = t2;
                        if (tmin > tmax) return 0;
                    }
                    if (tmax <= 0f) return 0;
                    if (tmin < 0f) tmin = 0f;
                    if (tmin > maxT) return 0;
                    t = tmin;
                    normal = axis >= 0 ? Axis(axis) * sign : -d;
                    return 1;
                }
            }
        }

        void SignedDistanceCapsule(Vector3 p, float r, out float sd, out Vector3 n)
        {
            Vector3 dd = p - ClosestOnSegment(p0, p1, p);
            float m = dd.magnitude;
            n = m > 1e-9f ? dd / m : ax;
            sd = m - r;
        }

        static int RaySphere(Vector3 c, float r, Vector3 o, Vector3 d, float maxT, float insideTolerance, out float t, out Vector3 normal)
        {
            t = 0f;
            normal = Vector3.zero;
            Vector3 m = o - c;
            float cc = m.sqrMagnitude - r * r;
            if (m.magnitude < r - insideTolerance) return 2;
            float b = Vector3.Dot(m, d);
            if (cc > 0f && b > 0f) return 0;
            float disc = b * b - cc;
            if (disc < 0f) return 0;
            float tt = -b - (float)Math.Sqrt(disc);
            if (tt < 0f) tt = 0f;
            if (tt > maxT) return 0;
            t = tt;
            Vector3 n = o + d * tt - c;
            normal = n.sqrMagnitude > 1e-12f ? n.normalized : -d;
            return 1;
        }

        // ---------------------------------------------------------------- overlap

        /// <summary>
        /// Separation of two shapes: negative when they overlap (a lower bound of the penetration depth),
        /// positive when apart (for boxes the largest gap along a separating axis). normal points from b towards a.
        /// </summary>
        public static float Gap(PhysicsShape a, PhysicsShape b, out Vector3 normal, out Vector3 point)
        {
            if (a.kind == ShapeKind.Sphere || b.kind == ShapeKind.Sphere)
            {
                bool aIsSphere = a.kind == ShapeKind.Sphere;
                PhysicsShape s = aIsSphere ? a : b, o = aIsSphere ? b : a;
                Vector3 n;
                float g = o.SignedDistance(s.center, out n) - s.radius;
                point = s.center - n * (s.radius + Math.Min(0f, g) * 0.5f);
                normal = aIsSphere ? n : -n;
                return g;
            }
            if (a.kind == ShapeKind.Capsule && b.kind == ShapeKind.Capsule)
            {
                Vector3 ca, cb;
                ClosestSegmentSegment(a.p0, a.p1, b.p0, b.p1, out ca, out cb);
                Vector3 d = ca - cb;
                float m = d.magnitude;
                normal = m > 1e-9f ? d / m : Vector3.up;
                point = cb + normal * (b.radius + (m - a.radius - b.radius) * 0.5f);
                return m - a.radius - b.radius;
            }
            // Boxes and capsules reach this line paired with each other or with boxes, and a
            // capsule here stands as its enclosing box, square ends included. It can therefore
            // touch a box near its rounded ends where PhysX, which Unity uses and which tests the
            // capsule's true shape, finds a gap.
            return GapBoxes(a.AsBox(), b.AsBox(), out normal, out point);
        }

        static float GapBoxes(PhysicsShape a, PhysicsShape b, out Vector3 normal, out Vector3 point)
        {
            Vector3 d = a.center - b.center;
            float best = float.NegativeInfinity;
            Vector3 bestAxis = Vector3.up;
            int axes = SameFrame(a, b) ? 3 : 15;
            for (int i = 0; i < axes; i++)
            {
                Vector3 L = SatAxis(a, b, i);
                float len2 = L.sqrMagnitude;
                if (len2 < 1e-8f) continue;
                L /= (float)Math.Sqrt(len2);
                float dist = Vector3.Dot(d, L);
                float gap = Math.Abs(dist) - (a.ProjectRadius(L) + b.ProjectRadius(L));
                if (gap > best)
                {
                    best = gap;
                    bestAxis = dist >= 0f ? L : -L;
                }
            }
            normal = bestAxis;
            point = (a.ClosestPoint(b.center) + b.ClosestPoint(a.center)) * 0.5f;
            return best;
        }

        /// <summary>Both boxes have the same axes (up to sign), so their own three axes decide.</summary>
        static bool SameFrame(PhysicsShape a, PhysicsShape b)
        {
            return Parallel(a.ax, b.ax) && Parallel(a.ay, b.ay) && Parallel(a.az, b.az);
        }

        static bool Parallel(Vector3 u, Vector3 v)
        {
            return Math.Abs(Math.Abs(Vector3.Dot(u, v)) - 1f) < 1e-6f;
        }

        static Vector3 SatAxis(PhysicsShape a, PhysicsShape b, int i)
        {
            if (i < 3) return a.Axis(i);
            if (i < 6) return b.Axis(i - 3);
            i -= 6;
            return Vector3.Cross(a.Axis(i / 3), b.Axis(i % 3));
        }

        float ProjectRadius(Vector3 L)
        {
            return Math.Abs(Vector3.Dot(ax, L)) * half.x + Math.Abs(Vector3.Dot(ay, L)) * half.y + Math.Abs(Vector3.Dot(az, L)) * half.z;
        }

        // ---------------------------------------------------------------- sweep

        /// <summary>
        /// Moves <paramref name="a"/> along unit <paramref name="dir"/> up to <paramref name="maxDist"/> against <paramref name="b"/>.
        /// Returns 0 for a miss, 1 for a hit (distance, b's surface normal facing a, contact point), 2 when they overlap at the start.
        /// Shapes touching side by side (within Skin) never meet. Shapes touching face on along the motion count as overlapping
        /// at the start, unless <paramref name="touchingIsHit"/>, which reports them at distance 0.
        /// </summary>
        public static int Sweep(PhysicsShape a, Vector3 dir, float maxDist, PhysicsShape b, bool touchingIsHit, out float distance, out Vector3 normal, out Vector3 point)
        {
            distance = 0f;
            normal = Vector3.zero;
            point = Vector3.zero;
            int r;
            if (a.kind == ShapeKind.Sphere)
            {
                r = b.Ray(a.center, dir, maxDist, a.radius, Skin, out distance, out normal);
                if (r == 1) point = b.ClosestPoint(a.center + dir * distance);
            }
            else if (b.kind == ShapeKind.Sphere)
            {
                Vector3 n;
                r = a.Ray(b.center, -dir, maxDist, b.radius, Skin, out distance, out n);
                if (r == 1)
                {
                    normal = -n;
                    point = b.center + normal * b.radius;
                }
            }
            else if (a.kind == ShapeKind.Capsule && b.kind == ShapeKind.Capsule)
            {
                // b grown by a's radius against a's segment, sampled at its ends and middle
                PhysicsShape grown = b;
                grown.radius += a.radius;
                r = 0;
                float best = float.PositiveInfinity;
                Vector3 mid = (a.p0 + a.p1) * 0.5f;
                // Only rays from a's two segment ends and its middle are cast against the grown b,
                // so the points between them are never swept themselves. PhysX, as used by Unity,
                // sweeps the whole capsule.
                foreach (Vector3 o in new[] { a.p0, mid, a.p1 })
                {
                    float t; Vector3 n;
                    int k = grown.Ray(o, dir, maxDist, 0f, Skin, out t, out n);
                    if (k == 2) return 2;
                    if (k == 1 && t < best) { best = t; normal = n; r = 1; point = b.ClosestPoint(o + dir * t); }
                }
                distance = best;
            }
            else return SweepBoxes(a.AsBox(), dir, maxDist, b.AsBox(), touchingIsHit, out distance, out normal, out point);
            if (r == 1 && !touchingIsHit && distance <= Skin) return 2;
            return r;
        }

        static int SweepBoxes(PhysicsShape a, Vector3 dir, float maxDist, PhysicsShape b, bool touchingIsHit, out float distance, out Vector3 normal, out Vector3 point)
        {
            distance = 0f;
            normal = Vector3.zero;
            point = Vector3.zero;
            Vector3 d = b.center - a.center;
            float tEnter = float.NegativeInfinity, tExit = float.PositiveInfinity;
            Vector3 enterAxis = -dir;
            int axes = SameFrame(a, b) ? 3 : 15;
            for (int i = 0; i < axes; i++)
            {
                Vector3 L = SatAxis(a, b, i);
                float len2 = L.sqrMagnitude;
                if (len2 < 1e-8f) continue;
                L /= (float)Math.Sqrt(len2);
                float D = Vector3.Dot(d, L);
                float R = a.ProjectRadius(L) + b.ProjectRadius(L);
                float v = Vector3.Dot(dir, L);
                if (Math.Abs(v) < 1e-6f)
                {
                    // no motion along this axis: apart or touching side by side stays so
                    if (Math.Abs(D) >= R - Skin) return 0;
                    continue;
                }
                float t1 = (D - R) / v, t2 = (D + R) / v;
                if (t1 > t2) { float x = t1; t1 = t2; t2 = x; }
                if (t1 > tEnter)
                {
                    tEnter = t1;
                    // b's face normal points back against the motion on this axis
                    enterAxis = v > 0f ? -L : L;
                }
                if (t2 < tExit) tExit = t2;
                if (tEnter > tExit) return 0;
            }
            // moving apart (or only grazing)
            if (tExit <= Skin) return 0;
            if (tEnter < -Skin) return 2;
            if (tEnter <= Skin && !touchingIsHit) return 2;
            if (tEnter > maxDist) return 0;
            distance = Math.Max(0f, tEnter);
            normal = enterAxis;
            PhysicsShape moved = a;
            moved.center = a.center + dir * distance;
            point = b.ClosestPoint(moved.center);
            Vector3 onA = moved.ClosestPoint(point);
            point = (point + onA) * 0.5f;
            return 1;
        }
    }
}
