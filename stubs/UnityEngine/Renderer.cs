// Stand-in for UnityEngine.Renderer: materials (reading `material`/`materials` gives this renderer its own copies, as Unity does), enabled, world bounds from the mesh and transform, and visibility to the cameras; draws nothing.
using System;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material[] sharedMaterialsValue = new Material[0];
        private bool enabledValue = true;

        /// <summary>Set once a frame by UnityStub.Visibility: inside an enabled camera's view frustum.</summary>
        internal bool visibleValue;

        public bool enabled
        {
            get { return enabledValue; }
            set { enabledValue = value; }
        }

        public ShadowCastingMode shadowCastingMode = ShadowCastingMode.On;
        public string sortingLayerName = "Default";
        public int sortingOrder;

        /// <summary>True while the renderer is enabled, active and inside some enabled camera's view (checked once a frame).</summary>
        public bool isVisible { get { return visibleValue; } }

        public Material sharedMaterial
        {
            get { return sharedMaterialsValue.Length > 0 ? sharedMaterialsValue[0] : null; }
            set
            {
                if (sharedMaterialsValue.Length == 0) sharedMaterialsValue = new Material[1];
                sharedMaterialsValue[0] = value;
            }
        }

        internal Material[] sharedMaterials
        {
            get { return (Material[])sharedMaterialsValue.Clone(); }
            set { sharedMaterialsValue = value != null ? (Material[])value.Clone() : new Material[0]; }
        }

        /// <summary>The first material as this renderer's own instance (copied on first read).</summary>
        public Material material
        {
            get
            {
                if (sharedMaterialsValue.Length == 0 || sharedMaterialsValue[0] == null) return null;
                sharedMaterialsValue[0] = Own(sharedMaterialsValue[0]);
                return sharedMaterialsValue[0];
            }
            set { sharedMaterial = value; }
        }

        /// <summary>All materials as this renderer's own instances (copied on first read); a new array each time.</summary>
        public Material[] materials
        {
            get
            {
                for (int i = 0; i < sharedMaterialsValue.Length; i++)
                    if (sharedMaterialsValue[i] != null) sharedMaterialsValue[i] = Own(sharedMaterialsValue[i]);
                return (Material[])sharedMaterialsValue.Clone();
            }
            set { sharedMaterials = value; }
        }

        private Material Own(Material m)
        {
            if (ReferenceEquals(m.instanceOwner, this)) return m;
            Material copy = new Material(m);
            copy.name = m.name + " (Instance)";
            copy.instanceOwner = this;
            return copy;
        }

        internal override void StubCloned(Component source)
        {
            visibleValue = false; // a copy is seen only once the next frame's check finds it in view
        }

        /// <summary>World-space axis-aligned box around what this renderer shows.</summary>
        public Bounds bounds
        {
            get
            {
                Bounds local;
                if (!TryGetLocalBounds(out local)) return new Bounds(transform.position, Vector3.zero);
                return ToWorld(local);
            }
        }

        /// <summary>The box in the object's own space; false when there is nothing to show.</summary>
        internal virtual bool TryGetLocalBounds(out Bounds local)
        {
            MeshFilter filter = GetComponent<MeshFilter>();
            if (filter != null && filter.sharedMesh != null)
            {
                local = filter.sharedMesh.bounds;
                return true;
            }
            local = new Bounds(Vector3.zero, Vector3.zero);
            return false;
        }

        internal Bounds ToWorld(Bounds local)
        {
            Vector3 min = local.min, max = local.max;
            Matrix4x4 m = transform.localToWorldMatrix;
            Bounds world = new Bounds(m.MultiplyPoint3x4(min), Vector3.zero);
            for (int i = 1; i < 8; i++)
            {
                Vector3 corner = new Vector3((i & 1) != 0 ? max.x : min.x, (i & 2) != 0 ? max.y : min.y, (i & 4) != 0 ? max.z : min.z);
                world.Encapsulate(m.MultiplyPoint3x4(corner));
            }
            return world;
        }
    }
}
