// Stand-in for UnityEngine.RenderSettings: ambient light, fog and skybox of the scene, kept as state.
namespace UnityEngine
{
    public static class RenderSettings
    {
        public static Color ambientLight;
        public static Material skybox;
        public static bool fog;
        public static Color fogColor;

        static RenderSettings() { ResetDefaults(); }

        internal static void ResetDefaults()
        {
            ambientLight = new Color(0.212f, 0.227f, 0.259f, 1f);
            skybox = null;
            fog = false;
            fogColor = new Color(0.5f, 0.5f, 0.5f, 1f);
        }
    }
}
