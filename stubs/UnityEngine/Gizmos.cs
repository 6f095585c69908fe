// Stand-in for UnityEngine.Gizmos: editor drawing aids; they draw nothing here.
namespace UnityEngine
{
    public static class Gizmos
    {
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }
}
