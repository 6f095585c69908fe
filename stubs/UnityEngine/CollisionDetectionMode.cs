// Stand-in for UnityEngine.CollisionDetectionMode: kept as state (the stand-in has one way of detecting).
namespace UnityEngine
{
    public enum CollisionDetectionMode
    {
        Discrete = 0,
        Continuous = 1,
        ContinuousDynamic = 2,
        ContinuousSpeculative = 3
    }
}
