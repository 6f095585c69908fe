// Stand-in for UnityEngine.FindObjectsInactive: whether Find* includes inactive objects.
namespace UnityEngine
{
    public enum FindObjectsInactive { Exclude = 0, Include = 1 }
}
