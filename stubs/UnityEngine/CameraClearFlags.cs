// Stand-in for UnityEngine.CameraClearFlags: what a camera clears its target to (SolidColor fills a render texture with backgroundColor).
namespace UnityEngine
{
    public enum CameraClearFlags
    {
        Skybox = 1,
        SolidColor = 2,
        Depth = 3,
        Nothing = 4
    }
}
