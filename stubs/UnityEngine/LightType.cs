// Stand-in for UnityEngine.LightType: kind of a Light (kept as state).
namespace UnityEngine
{
    public enum LightType
    {
        Spot = 0,
        Directional = 1,
        Point = 2,
        Area = 3
    }
}
