// Stand-in for UnityEngine.Camera: perspective or orthographic projection between world, viewport and screen (Screen.width x Screen.height, or the target texture) done for real; Render only leaves the clear colour in the target texture.
using System.Collections.Generic;

namespace UnityEngine
{
    [DisallowMultipleComponent]
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public bool orthographic;
        public float orthographicSize = 5f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public float depth;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public Color backgroundColor = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0f);
        public RenderTexture targetTexture;

        private Rect rectValue = new Rect(0f, 0f, 1f, 1f);
        private float aspectValue = -1f;

        /// <summary>The first enabled camera in the scene tagged "MainCamera", or null.</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera c in FindObjectsOfType<Camera>())
                    if (c.enabled && c.gameObject.CompareTag("MainCamera")) return c;
                return null;
            }
        }

        /// <summary>The enabled cameras of active objects, by depth (scene order among equal depths).</summary>
        public static Camera[] allCameras
        {
            get
            {
                List<Camera> list = new List<Camera>();
                foreach (Camera c in FindObjectsOfType<Camera>())
                    if (c.enabled) list.Add(c);
                Camera[] sorted = list.ToArray();
                // stable sort by depth
                for (int i = 1; i < sorted.Length; i++)
                {
                    Camera k = sorted[i];
                    int j = i - 1;
                    while (j >= 0 && sorted[j].depth > k.depth) { sorted[j + 1] = sorted[j]; j--; }
                    sorted[j + 1] = k;
                }
                return sorted;
            }
        }

        /// <summary>Viewport rectangle in normalised (0..1) screen coordinates.</summary>
        public Rect rect
        {
            get { return rectValue; }
            set { rectValue = value; }
        }

        /// <summary>Viewport rectangle in pixels of the screen or the target texture.</summary>
        internal Rect pixelRect
        {
            get
            {
                float w = targetTexture != null ? targetTexture.width : Screen.width;
                float h = targetTexture != null ? targetTexture.height : Screen.height;
                float x0 = Mathf.Clamp01(rectValue.xMin), y0 = Mathf.Clamp01(rectValue.yMin);
                float x1 = Mathf.Clamp01(rectValue.xMax), y1 = Mathf.Clamp01(rectValue.yMax);
                return new Rect(x0 * w, y0 * h, (x1 - x0) * w, (y1 - y0) * h);
            }
        }

        /// <summary>Width over height; the viewport's unless set.</summary>
        public float aspect
        {
            get
            {
                if (aspectValue > 0f) return aspectValue;
                Rect p = pixelRect;
                return p.height > 0f ? p.width / p.height : 1f;
            }
            set { aspectValue = value; }
        }

        /// <summary>Leaves the cleared colour in the target texture; nothing is drawn.</summary>
        public void Render()
        {
            if (targetTexture != null && (clearFlags == CameraClearFlags.SolidColor || clearFlags == CameraClearFlags.Skybox))
                targetTexture.clearColor = backgroundColor;
        }

        // ---- projection ----

        /// <summary>Half extents of the view at distance 1 (perspective) or absolute (orthographic).</summary>
        private void HalfExtents(out float halfW, out float halfH)
        {
            if (orthographic)
            {
                halfH = orthographicSize;
            }
            else
            {
                halfH = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            }
            halfW = halfH * aspect;
        }

        /// <summary>World point to camera space: x right, y up, z forward.</summary>
        internal Vector3 WorldToCamera(Vector3 world)
        {
            return Quaternion.Inverse(transform.rotation) * (world - transform.position);
        }

        private Vector3 CameraToWorld(Vector3 local)
        {
            return transform.position + transform.rotation * local;
        }

        /// <summary>Viewport (0..1, z = distance along the view direction) to camera space.</summary>
        private Vector3 ViewportToCamera(Vector3 v)
        {
            float halfW, halfH;
            HalfExtents(out halfW, out halfH);
            float nx = v.x * 2f - 1f, ny = v.y * 2f - 1f;
            if (orthographic) return new Vector3(nx * halfW, ny * halfH, v.z);
            return new Vector3(nx * halfW * v.z, ny * halfH * v.z, v.z);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 c = WorldToCamera(position);
            float halfW, halfH;
            HalfExtents(out halfW, out halfH);
            float nx, ny;
            if (orthographic)
            {
                nx = c.x / halfW;
                ny = c.y / halfH;
            }
            else
            {
                float z = Mathf.Abs(c.z) < 1e-7f ? 1e-7f : c.z;
                nx = c.x / (z * halfW);
                ny = c.y / (z * halfH);
            }
            return new Vector3((nx + 1f) * 0.5f, (ny + 1f) * 0.5f, c.z);
        }

        internal Vector3 ViewportToScreenPoint(Vector3 position)
        {
            Rect p = pixelRect;
            return new Vector3(p.x + position.x * p.width, p.y + position.y * p.height, position.z);
        }

        internal Vector3 ScreenToViewportPoint(Vector3 position)
        {
            Rect p = pixelRect;
            return new Vector3(p.width > 0f ? (position.x - p.x) / p.width : 0f,
                p.height > 0f ? (position.y - p.y) / p.height : 0f, position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            return ViewportToScreenPoint(WorldToViewportPoint(position));
        }

        /// <summary>Ray from the near plane through the viewport point (along the view direction for orthographic cameras).</summary>
        public Ray ViewportPointToRay(Vector3 position)
        {
            Vector3 onNear = ViewportToCamera(new Vector3(position.x, position.y, nearClipPlane));
            Vector3 dirLocal = orthographic ? new Vector3(0f, 0f, 1f) : onNear.normalized;
            return new Ray(CameraToWorld(onNear), transform.rotation * dirLocal);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            return ViewportPointToRay(ScreenToViewportPoint(position));
        }

        /// <summary>True when any part of the world box can lie inside this camera's view frustum.</summary>
        internal bool IntersectsFrustum(Bounds world)
        {
            Vector3 min = world.min, max = world.max;
            Vector3[] c = new Vector3[8];
            for (int i = 0; i < 8; i++)
                c[i] = WorldToCamera(new Vector3((i & 1) != 0 ? max.x : min.x, (i & 2) != 0 ? max.y : min.y, (i & 4) != 0 ? max.z : min.z));
            float halfW, halfH;
            HalfExtents(out halfW, out halfH);
            // A box is outside when all corners lie beyond one plane.
            for (int plane = 0; plane < 6; plane++)
            {
                bool allOut = true;
                for (int i = 0; i < 8 && allOut; i++)
                {
                    Vector3 p = c[i];
                    float d;
                    switch (plane)
                    {
                        case 0: d = p.z - nearClipPlane; break;
                        case 1: d = farClipPlane - p.z; break;
                        case 2: d = orthographic ? p.x + halfW : p.x + p.z * halfW; break;
                        case 3: d = orthographic ? halfW - p.x : p.z * halfW - p.x; break;
                        case 4: d = orthographic ? p.y + halfH : p.y + p.z * halfH; break;
                        default: d = orthographic ? halfH - p.y : p.z * halfH - p.y; break;
                    }
                    if (d >= 0f) allOut = false;
                }
                if (allOut) return false;
            }
            return true;
        }
    }
}
