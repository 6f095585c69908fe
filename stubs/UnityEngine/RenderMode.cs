// Stand-in for UnityEngine.RenderMode: how a Canvas is placed (on the screen, before a camera, or in the world).
namespace UnityEngine
{
    public enum RenderMode
    {
        ScreenSpaceOverlay = 0,
        ScreenSpaceCamera = 1,
        WorldSpace = 2
    }
}
