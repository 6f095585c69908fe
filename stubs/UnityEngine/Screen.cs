// Stand-in for UnityEngine.Screen: the game view's size in pixels (1920x1080 unless SetResolution changes it); cameras project onto it.
namespace UnityEngine
{
    public static class Screen
    {
        private static int w = 1920;
        private static int h = 1080;

        public static int width { get { return w; } }
        public static int height { get { return h; } }
        public static bool fullScreen = false;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            w = width;
            h = height;
            fullScreen = fullscreen;
        }
    }
}
