// Stand-in for UnityEngine.LightShadows: shadow mode of a Light (kept as state).
namespace UnityEngine
{
    public enum LightShadows
    {
        None = 0,
        Hard = 1,
        Soft = 2
    }
}
