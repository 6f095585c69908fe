// Stand-in for UnityEngine.TerrainData: the terrain's size in world units, kept as state.
namespace UnityEngine
{
    public class TerrainData : Object
    {
        public Vector3 size = new Vector3(1000f, 600f, 1000f);
    }
}
