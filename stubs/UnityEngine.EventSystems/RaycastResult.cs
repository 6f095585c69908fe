// Stand-in for UnityEngine.EventSystems.RaycastResult: the object a pointer ray hit, and where on the screen.
namespace UnityEngine.EventSystems
{
    public struct RaycastResult
    {
        public GameObject gameObject;
        public Vector2 screenPosition;

        public void Clear()
        {
            gameObject = null;
            screenPosition = Vector2.zero;
        }

        public override string ToString()
        {
            return "Name: " + gameObject + "\nscreenPosition: " + screenPosition;
        }
    }
}
