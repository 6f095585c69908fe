// Stand-in for UnityEngine.RectTransformUtility: screen-point to rect conversions by plain math (an overlay root canvas covers the screen around its position; with a camera, the camera's ray meets the rect's plane).
namespace UnityEngine
{
    public static class RectTransformUtility
    {
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = new Vector3(screenPoint.x, screenPoint.y, 0f);
            if (cam == null)
            {
                // Overlay: the root canvas covers the screen, centred on its own position.
                Canvas canvas = rect.GetComponentInParent<Canvas>();
                if (canvas == null) return true;
                Transform root = canvas.rootCanvas.transform;
                Vector3 fromCentre = new Vector3(screenPoint.x - Screen.width * 0.5f, screenPoint.y - Screen.height * 0.5f, 0f);
                Vector3 onRoot = root.position + root.rotation * fromCentre;
                // Onto the rect's own plane, straight along the root's forward axis.
                Plane overlayPlane = new Plane(rect.rotation * Vector3.back, rect.position);
                Vector3 forward = root.rotation * Vector3.forward;
                Ray along = new Ray(onRoot - forward * 100000f, forward);
                float d;
                if (!overlayPlane.Raycast(along, out d)) return false;
                worldPoint = along.GetPoint(d);
                return true;
            }
            Ray ray = cam.ScreenPointToRay(new Vector3(screenPoint.x, screenPoint.y, 0f));
            Plane plane = new Plane(rect.rotation * Vector3.back, rect.position);
            float dist;
            if (!plane.Raycast(ray, out dist)) return false;
            worldPoint = ray.GetPoint(dist);
            return true;
        }

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            Vector3 world;
            if (!ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out world)) return false;
            Vector3 local = rect.InverseTransformPoint(world);
            localPoint = new Vector2(local.x, local.y);
            return true;
        }

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint)
        {
            return RectangleContainsScreenPoint(rect, screenPoint, null);
        }

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            Vector2 local;
            if (!ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out local)) return false;
            return rect.rect.Contains(local);
        }
    }
}
