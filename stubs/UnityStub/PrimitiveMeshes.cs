// Host-side helper of the stand-in (not Unity API): the meshes and default material that GameObject.CreatePrimitive gives, in Unity's sizes (cube 1, sphere diameter 1, capsule/cylinder height 2, plane 10x10, quad 1x1).
using System.Collections.Generic;
using UnityEngine;

namespace UnityStub
{
    public static class PrimitiveMeshes
    {
        private static Material defaultMaterial;
        private static readonly Dictionary<string, Mesh> meshes = new Dictionary<string, Mesh>();

        /// <summary>The shared "Default-Material" a primitive's renderer starts with.</summary>
        public static Material DefaultMaterial
        {
            get
            {
                if (defaultMaterial == null)
                {
                    defaultMaterial = new Material(Shader.Find("Standard"));
                    defaultMaterial.name = "Default-Material";
                }
                return defaultMaterial;
            }
        }

        /// <summary>The shared mesh of a primitive by its PrimitiveType name ("Cube", "Sphere", "Capsule", "Cylinder", "Plane", "Quad"), or null.</summary>
        public static Mesh Get(string kind)
        {
            Mesh m;
            if (meshes.TryGetValue(kind, out m) && m != null) return m; // a destroyed one is made anew
            switch (kind)
            {
                // Unlike Unity's built-in cube, plane, sphere, capsule and cylinder, which all
                // carry UVs, the meshes made here have no UV set; only the quad gets one.
                case "Cube": m = Cube(); break;
                // Unity's built-in sphere, capsule and cylinder are more finely tessellated than
                // these, which are lathed from a short profile with 16 segments around.
                case "Sphere": m = Lathe(Arc(0.5f, 0f, 12)); break;
                case "Capsule": m = Lathe(CapsuleProfile()); break;
                case "Cylinder": m = Lathe(new List<Vector2> { new Vector2(0f, -1f), new Vector2(0.5f, -1f), new Vector2(0.5f, 1f), new Vector2(0f, 1f) }); break;
                case "Plane": m = Grid(10f, 10); break;
                case "Quad": m = Quad(); break;
                default: return null;
            }
            m.name = kind;
            m.RecalculateNormals();
            m.RecalculateBounds();
            meshes[kind] = m;
            return m;
        }

        /// <summary>
        /// Each face gets its own four corners, giving 24 vertices as Unity's cube has.
        /// </summary>
        private static Mesh Cube()
        {
            List<Vector3> v = new List<Vector3>();
            List<int> t = new List<int>();
            Vector3[] dirs = { Vector3.right, Vector3.left, Vector3.up, Vector3.down, Vector3.forward, Vector3.back };
            foreach (Vector3 n in dirs)
            {
                Vector3 a = Mathf.Abs(n.y) > 0.5f ? Vector3.right : Vector3.up;
                Vector3 b = Vector3.Cross(n, a);
                int s = v.Count;
                v.Add((n - a - b) * 0.5f);
                v.Add((n - a + b) * 0.5f);
                v.Add((n + a + b) * 0.5f);
                v.Add((n + a - b) * 0.5f);
                t.AddRange(new[] { s, s + 2, s + 1, s, s + 3, s + 2 });
            }
            Mesh m = new Mesh();
            m.vertices = v.ToArray();
            m.triangles = t.ToArray();
            return m;
        }

        private static Mesh Quad()
        {
            Mesh m = new Mesh();
            m.vertices = new[] { new Vector3(-0.5f, -0.5f, 0f), new Vector3(0.5f, -0.5f, 0f), new Vector3(-0.5f, 0.5f, 0f), new Vector3(0.5f, 0.5f, 0f) };
            m.uv = new[] { new Vector2(0f, 0f), new Vector2(1f, 0f), new Vector2(0f, 1f), new Vector2(1f, 1f) };
            m.triangles = new[] { 0, 3, 1, 3, 0, 2 };
            return m;
        }

        /// <summary>
        /// As with Unity's plane, a call with 10 cells gives 11 by 11 vertices spread over 10 by 10
        /// units.
        /// </summary>
        private static Mesh Grid(float size, int cells)
        {
            List<Vector3> v = new List<Vector3>();
            List<int> t = new List<int>();
            for (int z = 0; z <= cells; z++)
                for (int x = 0; x <= cells; x++)
                    v.Add(new Vector3(size * ((float)x / cells - 0.5f), 0f, size * ((float)z / cells - 0.5f)));
            for (int z = 0; z < cells; z++)
                for (int x = 0; x < cells; x++)
                {
                    int i = z * (cells + 1) + x;
                    t.AddRange(new[] { i, i + cells + 1, i + 1, i + 1, i + cells + 1, i + cells + 2 });
                }
            Mesh m = new Mesh();
            m.vertices = v.ToArray();
            m.triangles = t.ToArray();
            return m;
        }

        /// <summary>Profile points (radius, height) of a half circle of radius r centred at height y0, bottom to top.</summary>
        private static List<Vector2> Arc(float r, float y0, int steps)
        {
            List<Vector2> p = new List<Vector2>();
            for (int i = 0; i <= steps; i++)
            {
                float a = -Mathf.PI / 2f + Mathf.PI * i / steps;
                p.Add(new Vector2(r * Mathf.Cos(a), y0 + r * Mathf.Sin(a)));
            }
            return p;
        }

        private static List<Vector2> CapsuleProfile()
        {
            List<Vector2> bottom = Arc(0.5f, -0.5f, 12).GetRange(0, 7);
            List<Vector2> top = Arc(0.5f, 0.5f, 12).GetRange(6, 7);
            bottom.AddRange(top);
            return bottom;
        }

        /// <summary>Turns the (radius, height) profile around the y axis.</summary>
        private static Mesh Lathe(List<Vector2> profile)
        {
            const int segments = 16;
            List<Vector3> v = new List<Vector3>();
            List<int> t = new List<int>();
            for (int i = 0; i < profile.Count; i++)
                for (int s = 0; s <= segments; s++)
                {
                    float a = 2f * Mathf.PI * s / segments;
                    v.Add(new Vector3(profile[i].x * Mathf.Cos(a), profile[i].y, profile[i].x * Mathf.Sin(a)));
                }
            for (int i = 0; i + 1 < profile.Count; i++)
                for (int s = 0; s < segments; s++)
                {
                    int k = i * (segments + 1) + s;
                    int up = k + segments + 1;
                    t.AddRange(new[] { k, up, k + 1, k + 1, up, up + 1 });
                }
            Mesh m = new Mesh();
            m.vertices = v.ToArray();
            m.triangles = t.ToArray();
            return m;
        }
    }
}
