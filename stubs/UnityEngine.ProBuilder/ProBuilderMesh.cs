// Stand-in for UnityEngine.ProBuilder.ProBuilderMesh: local vertex positions and faces as plain lists.
using System.Collections.Generic;

namespace UnityEngine.ProBuilder
{
    public class ProBuilderMesh : MonoBehaviour
    {
        public List<Vector3> positions = new List<Vector3>();
        public List<Face> faces = new List<Face>();

        public Vertex[] GetVertices(IList<int> indexes)
        {
            var result = new Vertex[indexes.Count];
            // Only the position is filled; ProBuilder vertices also carry normals, colours and
            // UVs.
            for (int i = 0; i < result.Length; i++) result[i] = new Vertex { position = positions[indexes[i]] };
            return result;
        }
    }
}
