// Stand-in for UnityEngine.ProBuilder.Face: the vertex indexes of one face's triangles.
using System.Collections.Generic;

namespace UnityEngine.ProBuilder
{
    public class Face
    {
        public List<int> indexes = new List<int>();
    }
}
