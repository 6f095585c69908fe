// Stand-in for UnityEngine.FindObjectsSortMode: result order of FindObjectsByType.
namespace UnityEngine
{
    public enum FindObjectsSortMode { None = 0, InstanceID = 1 }
}
