// Stand-in for UnityEngine.RenderSettings: ambient light, fog and skybox of the scene, kept as state.
namespace UnityEngine
{
    public static class RenderSettings
    {
        public static Color ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);
        public static Material skybox;
        public static bool fog;
        public static Color fogColor = new Color(0.5f, 0.5f, 0.5f, 1f);
    }
}
