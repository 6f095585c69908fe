// Stand-in for UnityEngine.CursorLockMode: lock state of the mouse cursor (kept as state).
namespace UnityEngine
{
    public enum CursorLockMode
    {
        None = 0,
        Locked = 1,
        Confined = 2
    }
}
