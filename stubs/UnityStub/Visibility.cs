// Host-side helper of the stand-in (not Unity API): once a frame, marks which renderers lie in the view frustum of an enabled camera (as Unity: seen by any camera) and sends OnBecameVisible / OnBecameInvisible to their objects on a change.
using System.Collections.Generic;
using UnityEngine;

namespace UnityStub
{
    public static class Visibility
    {
        private static readonly List<Renderer> visible = new List<Renderer>();

        /// <summary>Runs at the end of each frame (after LateUpdate, where Unity renders).</summary>
        public static void Update()
        {
            Camera[] cams = Camera.allCameras;
            List<Renderer> now = new List<Renderer>();
            if (cams.Length > 0)
            {
                foreach (Renderer r in Object.FindObjectsOfType<Renderer>())
                {
                    Bounds local;
                    if (!r.enabled || !r.TryGetLocalBounds(out local)) continue;
                    Bounds world = r.ToWorld(local);
                    foreach (Camera cam in cams)
                    {
                        if (!cam.IntersectsFrustum(world)) continue;
                        now.Add(r);
                        break;
                    }
                }
            }

            HashSet<Renderer> nowSet = new HashSet<Renderer>(now, ReferenceEqualityComparer.Instance);
            HashSet<Renderer> beforeSet = new HashSet<Renderer>(visible, ReferenceEqualityComparer.Instance);
            foreach (Renderer r in visible)
            {
                if (nowSet.Contains(r)) continue;
                if (r == null) continue; // destroyed: no message
                r.visibleValue = false;
                if (r.gameObject.activeInHierarchy)
                    r.gameObject.SendMessage("OnBecameInvisible", SendMessageOptions.DontRequireReceiver);
            }
            visible.Clear();
            visible.AddRange(now);
            foreach (Renderer r in now)
            {
                r.visibleValue = true;
                if (!beforeSet.Contains(r))
                    r.gameObject.SendMessage("OnBecameVisible", SendMessageOptions.DontRequireReceiver);
            }
        }

        /// <summary>Forgets all renderers (a new scene starts with none visible).</summary>
        public static void Reset()
        {
            foreach (Renderer r in visible)
                if (!ReferenceEquals(r, null)) r.visibleValue = false;
            visible.Clear();
        }
    }
}
