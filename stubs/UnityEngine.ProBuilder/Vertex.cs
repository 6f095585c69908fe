// Stand-in for UnityEngine.ProBuilder.Vertex: one vertex's position.
namespace UnityEngine.ProBuilder
{
    public class Vertex
    {
        public Vector3 position;
    }
}
