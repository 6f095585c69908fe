// Stand-in for UnityEngine.Cursor: the mouse cursor's visibility and lock state, kept as state.
namespace UnityEngine
{
    public static class Cursor
    {
        public static bool visible = true;
        public static CursorLockMode lockState = CursorLockMode.None;
    }
}
