// Stand-in for UnityEngine.Terrain: a terrain with its data; activeTerrain is the first active one in the scene. Draws nothing.
namespace UnityEngine
{
    public class Terrain : Behaviour
    {
        public TerrainData terrainData = new TerrainData();

        public static Terrain activeTerrain
        {
            get
            {
                foreach (Terrain t in FindObjectsOfType<Terrain>())
                    if (t.enabled) return t;
                return null;
            }
        }
    }
}
