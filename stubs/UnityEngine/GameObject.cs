// Stand-in for UnityEngine.GameObject: named node with a Transform and components; active state; Find by name/tag.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityStub;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform tr;
        internal bool activeSelfFlag = true;
        internal bool isPrefabAsset;     // kept aside by Engine.MakePrefab: no messages, not found
        internal bool dontDestroyOnLoad;
        internal bool destroyQueued;
        string tagValue = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, new Type[0]) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            bool prefab = Engine.InPrefabScope;
            isPrefabAsset = prefab;
            Type trType = typeof(Transform);
            foreach (Type t in components) if (t != null && typeof(Transform).IsAssignableFrom(t)) trType = t;
            tr = (Transform)Engine.NewObject(trType);
            tr.go = this;
            this.components.Add(tr);
            Engine.RegisterGameObject(this);
            tr.StubAdded();
            Engine.ComponentAdded(tr);
            foreach (Type t in components) if (t != null && !typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }

        public Transform transform { get { return tr; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return activeSelfFlag; } }
        public bool activeInHierarchy
        {
            get
            {
                if (isPrefabAsset || isDestroyed) return false;
                for (Transform t = tr; t != null; t = t.parentTr) if (!t.go.activeSelfFlag) return false;
                return true;
            }
        }
        [Obsolete] public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
        /// <summary>
        /// Any int is kept here, whereas Unity rejects a layer outside 0 to 31 with an error.
        /// </summary>
        public int layer { get; set; }
        public bool isStatic { get; set; }
        /// <summary>
        /// Any non-empty string is accepted here, and null or empty becomes "Untagged", whereas
        /// Unity raises an error for a tag that is not defined.
        /// </summary>
        public string tag { get { return tagValue; } set { tagValue = string.IsNullOrEmpty(value) ? "Untagged" : value; } }
        /// <summary>
        /// Always the active scene in this stub, unlike Unity, where an object reports the scene it
        /// actually belongs to.
        /// </summary>
        public Scene scene { get { return SceneManager.GetActiveScene(); } }

        public void SetActive(bool value)
        {
            if (activeSelfFlag == value) return;
            bool was = activeInHierarchy;
            activeSelfFlag = value;
            Engine.ActiveChanged(this, was);
        }

        /// <summary>
        /// This is a plain string comparison here, whereas Unity reports an error when the tag is
        /// not defined.
        /// </summary>
        public bool CompareTag(string tag) { return tagValue == tag; }

        // ---- components ----
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type componentType) { return Engine.AddComponent(this, componentType); }

        static bool Alive(Component c) { return !ReferenceEquals(c, null) && !c.isDestroyed; }

        public T GetComponent<T>()
        {
            foreach (Component c in components) if (Alive(c) && c is T) return (T)(object)c;
            return default(T);
        }
        public Component GetComponent(Type type)
        {
            foreach (Component c in components) if (Alive(c) && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public Component GetComponent(string type)
        {
            foreach (Component c in components)
                if (Alive(c))
                    for (Type t = c.GetType(); t != null; t = t.BaseType)
                        if (t.Name == type || t.FullName == type) return c;
            return null;
        }
        public T[] GetComponents<T>() { List<T> l = new List<T>(); GetComponents(l); return l.ToArray(); }
        public void GetComponents<T>(List<T> results)
        {
            results.Clear();
            foreach (Component c in components) if (Alive(c) && c is T) results.Add((T)(object)c);
        }
        public Component[] GetComponents(Type type) { List<Component> l = new List<Component>(); GetComponents(type, l); return l.ToArray(); }
        public void GetComponents(Type type, List<Component> results)
        {
            results.Clear();
            foreach (Component c in components) if (Alive(c) && type.IsInstanceOfType(c)) results.Add(c);
        }

        internal void CollectInChildren(Type type, bool includeInactive, List<Component> results, bool firstOnly)
        {
            if (!includeInactive && !activeInHierarchy) return;
            foreach (Component c in components)
                if (Alive(c) && type.IsInstanceOfType(c)) { results.Add(c); if (firstOnly) return; }
            foreach (Transform child in tr.children.ToArray())
            {
                child.go.CollectInChildren(type, includeInactive, results, firstOnly);
                if (firstOnly && results.Count > 0) return;
            }
        }
        internal void CollectInParent(Type type, bool includeInactive, List<Component> results, bool firstOnly)
        {
            for (Transform t = tr; t != null; t = t.parentTr)
            {
                if (!includeInactive && !t.go.activeInHierarchy) continue;
                foreach (Component c in t.go.components)
                    if (Alive(c) && type.IsInstanceOfType(c)) { results.Add(c); if (firstOnly) return; }
            }
        }
        static T[] Cast<T>(List<Component> l) { T[] a = new T[l.Count]; for (int i = 0; i < a.Length; i++) a[i] = (T)(object)l[i]; return a; }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            List<Component> l = new List<Component>(); CollectInChildren(typeof(T), includeInactive, l, true);
            return l.Count > 0 ? (T)(object)l[0] : default(T);
        }
        public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }
        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            List<Component> l = new List<Component>(); CollectInChildren(type, includeInactive, l, true);
            return l.Count > 0 ? l[0] : null;
        }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<Component> l = new List<Component>(); CollectInChildren(typeof(T), includeInactive, l, false);
            return Cast<T>(l);
        }
        public void GetComponentsInChildren<T>(List<T> results) { GetComponentsInChildren(false, results); }
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { results.Clear(); results.AddRange(GetComponentsInChildren<T>(includeInactive)); }
        public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            List<Component> l = new List<Component>(); CollectInChildren(type, includeInactive, l, false);
            return l.ToArray();
        }
        public T GetComponentInParent<T>() { return GetComponentInParent<T>(false); }
        public T GetComponentInParent<T>(bool includeInactive)
        {
            List<Component> l = new List<Component>(); CollectInParent(typeof(T), includeInactive, l, true);
            return l.Count > 0 ? (T)(object)l[0] : default(T);
        }
        public Component GetComponentInParent(Type type) { return GetComponentInParent(type, false); }
        public Component GetComponentInParent(Type type, bool includeInactive)
        {
            List<Component> l = new List<Component>(); CollectInParent(type, includeInactive, l, true);
            return l.Count > 0 ? l[0] : null;
        }
        public T[] GetComponentsInParent<T>() { return GetComponentsInParent<T>(false); }
        public T[] GetComponentsInParent<T>(bool includeInactive)
        {
            List<Component> l = new List<Component>(); CollectInParent(typeof(T), includeInactive, l, false);
            return Cast<T>(l);
        }
        public void GetComponentsInParent<T>(bool includeInactive, List<T> results) { results.Clear(); results.AddRange(GetComponentsInParent<T>(includeInactive)); }
        public Component[] GetComponentsInParent(Type type) { return GetComponentsInParent(type, false); }
        public Component[] GetComponentsInParent(Type type, bool includeInactive)
        {
            List<Component> l = new List<Component>(); CollectInParent(type, includeInactive, l, false);
            return l.ToArray();
        }

        // ---- messages ----
        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool any = Engine.SendToObject(this, methodName, value);
            if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public void SendMessageUpwards(string methodName) { SendMessageUpwards(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessageUpwards(string methodName, object value) { SendMessageUpwards(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessageUpwards(string methodName, SendMessageOptions options) { SendMessageUpwards(methodName, null, options); }
        public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
        {
            bool any = false;
            for (Transform t = tr; t != null; t = t.parentTr) any |= Engine.SendToObject(t.go, methodName, value);
            if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            bool any = Broadcast(this, methodName, parameter);
            if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }
        static bool Broadcast(GameObject g, string methodName, object parameter)
        {
            if (!g.activeInHierarchy) return false;
            bool any = Engine.SendToObject(g, methodName, parameter);
            foreach (Transform child in g.tr.children.ToArray()) any |= Broadcast(child.go, methodName, parameter);
            return any;
        }

        // A GameObject with MeshFilter, MeshRenderer and the matching collider (those stand-ins are found by name).
        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            GameObject g = new GameObject(type.ToString());
            string collider;
            switch (type)
            {
                case PrimitiveType.Sphere: collider = "SphereCollider"; break;
                case PrimitiveType.Capsule: case PrimitiveType.Cylinder: collider = "CapsuleCollider"; break;
                case PrimitiveType.Cube: collider = "BoxCollider"; break;
                default: collider = "MeshCollider"; break;
            }
            foreach (string n in new[] { "MeshFilter", "MeshRenderer", collider })
            {
                Type t = typeof(GameObject).Assembly.GetType("UnityEngine." + n);
                Component c = t != null ? g.AddComponent(t) : null;
                // As Unity: the primitive's mesh and the shared Default-Material.
                if (c is MeshFilter) ((MeshFilter)c).sharedMesh = UnityStub.PrimitiveMeshes.Get(type.ToString());
                if (c is MeshRenderer) ((MeshRenderer)c).sharedMaterial = UnityStub.PrimitiveMeshes.DefaultMaterial;
            }
            return g;
        }

        // ---- find ----
        public static GameObject Find(string name) { return Engine.FindGameObject(name); }
        /// <summary>
        /// An undefined tag just finds nothing and gives null here, whereas Unity throws for a tag
        /// that is not defined.
        /// </summary>
        public static GameObject FindWithTag(string tag)
        {
            foreach (GameObject g in Engine.LiveGameObjects()) if (g.tagValue == tag && g.activeInHierarchy) return g;
            return null;
        }
        /// <summary>
        /// Unity's plural FindGameObjectsWithTag has no counterpart in this stub.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) { return FindWithTag(tag); }
    }
}
