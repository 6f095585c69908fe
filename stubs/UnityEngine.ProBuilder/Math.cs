// Stand-in for UnityEngine.ProBuilder.Math: the face normal from its first triangle.
namespace UnityEngine.ProBuilder
{
    public static class Math
    {
        public static Vector3 Normal(ProBuilderMesh mesh, Face face)
        {
            var p = mesh.positions;
            var a = p[face.indexes[0]];
            var b = p[face.indexes[1]];
            var c = p[face.indexes[2]];
            return Vector3.Cross(b - a, c - a).normalized;
        }
    }
}
