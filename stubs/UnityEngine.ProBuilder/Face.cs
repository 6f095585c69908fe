// Stand-in for UnityEngine.ProBuilder.Face: the triangle indexes of one face.
using System.Collections.Generic;

namespace UnityEngine.ProBuilder
{
    public class Face
    {
        public List<int> indexes = new List<int>();

        public Face() { }
        public Face(IEnumerable<int> indexes) { this.indexes = new List<int>(indexes); }
    }
}
