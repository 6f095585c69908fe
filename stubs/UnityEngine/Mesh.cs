// Stand-in for UnityEngine.Mesh: vertices, normals, uvs, colours and sub-mesh triangle lists, with real normal and bounds computation; draws nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Mesh : Object
    {
        private Vector3[] verticesValue = new Vector3[0];
        private Vector3[] normalsValue = new Vector3[0];
        private Vector2[] uvValue = new Vector2[0];
        private Color[] colorsValue = new Color[0];
        private readonly List<int[]> subMeshes = new List<int[]> { new int[0] };
        private Bounds boundsValue;

        public Mesh()
        {
            name = "";
        }

        /// <summary>A copy of this mesh as MeshFilter.mesh makes it, named "&lt;name&gt; Instance".</summary>
        internal Mesh CloneInstance()
        {
            Mesh m = new Mesh();
            m.name = name + " Instance";
            m.verticesValue = (Vector3[])verticesValue.Clone();
            m.normalsValue = (Vector3[])normalsValue.Clone();
            m.uvValue = (Vector2[])uvValue.Clone();
            m.colorsValue = (Color[])colorsValue.Clone();
            m.subMeshes.Clear();
            foreach (int[] s in subMeshes) m.subMeshes.Add((int[])s.Clone());
            m.boundsValue = boundsValue;
            return m;
        }

        /// <summary>The MeshFilter that made this mesh as its own instance (MeshFilter.mesh), or null.</summary>
        internal MeshFilter instanceOwner;

        public Vector3[] vertices
        {
            get { return (Vector3[])verticesValue.Clone(); }
            set
            {
                verticesValue = value != null ? (Vector3[])value.Clone() : new Vector3[0];
                RecalculateBounds();
            }
        }

        public Vector3[] normals
        {
            get { return (Vector3[])normalsValue.Clone(); }
            set { normalsValue = value != null ? (Vector3[])value.Clone() : new Vector3[0]; }
        }

        public Vector2[] uv
        {
            get { return (Vector2[])uvValue.Clone(); }
            set { uvValue = value != null ? (Vector2[])value.Clone() : new Vector2[0]; }
        }

        public Color[] colors
        {
            get { return (Color[])colorsValue.Clone(); }
            set { colorsValue = value != null ? (Color[])value.Clone() : new Color[0]; }
        }

        /// <summary>All sub-meshes' triangles one after the other; setting it leaves one sub-mesh.</summary>
        public int[] triangles
        {
            get
            {
                List<int> all = new List<int>();
                foreach (int[] s in subMeshes) all.AddRange(s);
                return all.ToArray();
            }
            set
            {
                subMeshes.Clear();
                subMeshes.Add(value != null ? (int[])value.Clone() : new int[0]);
                RecalculateBounds();
            }
        }

        public int subMeshCount
        {
            get { return subMeshes.Count; }
            set
            {
                while (subMeshes.Count < value) subMeshes.Add(new int[0]);
                if (value >= 0 && subMeshes.Count > value) subMeshes.RemoveRange(value, subMeshes.Count - value);
            }
        }

        public Bounds bounds
        {
            get { return boundsValue; }
            set { boundsValue = value; }
        }

        public void SetTriangles(int[] triangles, int submesh)
        {
            if (submesh < 0 || submesh >= subMeshes.Count)
                throw new System.IndexOutOfRangeException("Failed setting triangles. Submesh index is out of bounds.");
            // The mesh bounds are left unchanged here, whereas Unity's SetTriangles recalculates
            // them by default; call RecalculateBounds afterwards if the new triangles should
            // affect bounds.
            subMeshes[submesh] = triangles != null ? (int[])triangles.Clone() : new int[0];
        }

        public void Clear()
        {
            verticesValue = new Vector3[0];
            normalsValue = new Vector3[0];
            uvValue = new Vector2[0];
            colorsValue = new Color[0];
            subMeshes.Clear();
            subMeshes.Add(new int[0]);
            boundsValue = new Bounds(Vector3.zero, Vector3.zero);
        }

        /// <summary>Smooth per-vertex normals: the area-weighted sum of the faces that use each vertex.</summary>
        public void RecalculateNormals()
        {
            Vector3[] n = new Vector3[verticesValue.Length];
            foreach (int[] tris in subMeshes)
            {
                for (int i = 0; i + 2 < tris.Length; i += 3)
                {
                    int a = tris[i], b = tris[i + 1], c = tris[i + 2];
                    if (a >= n.Length || b >= n.Length || c >= n.Length) continue;
                    Vector3 face = Vector3.Cross(verticesValue[b] - verticesValue[a], verticesValue[c] - verticesValue[a]);
                    n[a] += face;
                    n[b] += face;
                    n[c] += face;
                }
            }
            for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
            normalsValue = n;
        }

        public void RecalculateBounds()
        {
            if (verticesValue.Length == 0)
            {
                boundsValue = new Bounds(Vector3.zero, Vector3.zero);
                return;
            }
            Vector3 min = verticesValue[0], max = verticesValue[0];
            foreach (Vector3 v in verticesValue)
            {
                min = Vector3.Min(min, v);
                max = Vector3.Max(max, v);
            }
            boundsValue = new Bounds((min + max) * 0.5f, max - min);
        }
    }
}
