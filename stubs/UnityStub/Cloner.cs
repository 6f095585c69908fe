// Deep copy for Instantiate: copies a GameObject tree and every component field by field;
// references into the copied tree are remapped to the copy, references outside stay.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace UnityStub
{
    internal sealed class Cloner
    {
        readonly Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
        readonly List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        internal static FieldInfo[] Fields(Type type)
        {
            FieldInfo[] result;
            if (fieldCache.TryGetValue(type, out result)) return result;
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                if (t == typeof(Object) || t == typeof(Component) || t == typeof(Transform) || t == typeof(GameObject)) continue;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsLiteral) list.Add(f);
            }
            result = list.ToArray();
            fieldCache[type] = result;
            return result;
        }

        // Copies the tree under src; the copy is made as a prefab-like detached tree (no messages yet).
        internal GameObject CloneTree(GameObject src)
        {
            GameObject root = MakeShell(src, null);
            foreach (KeyValuePair<Component, Component> p in pairs) CopyFields(p.Key, p.Value);
            foreach (KeyValuePair<Component, Component> p in pairs) p.Value.StubCloned(p.Key);
            return root;
        }

        internal Object Lookup(Object o) { object r; return map.TryGetValue(o, out r) ? (Object)r : null; }

        GameObject MakeShell(GameObject src, Transform parentCopy)
        {
            GameObject g = Engine.NewDetachedGameObject(src.name, src.transform.GetType());
            map[src] = g;
            g.activeSelfFlag = src.activeSelfFlag;
            g.layer = src.layer;
            g.tag = src.tag;
            g.isStatic = src.isStatic;
            g.hideFlags = src.hideFlags;
            Transform st = src.transform, ct = g.transform;
            map[st] = ct;
            ct.localPos = st.localPos; ct.localRot = st.localRot; ct.localScl = st.localScl;
            pairs.Add(new KeyValuePair<Component, Component>(st, ct));
            if (parentCopy != null) { ct.parentTr = parentCopy; parentCopy.children.Add(ct); }
            foreach (Component c in src.components)
            {
                if (c == null || c is Transform) continue;
                Component copy = (Component)Engine.NewObject(c.GetType());
                copy.go = g;
                g.components.Add(copy);
                map[c] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(c, copy));
            }
            foreach (Transform child in st.children)
                if (!child.go.isDestroyed) MakeShell(child.go, ct);
            return g;
        }

        internal void CopyFields(object src, object dst)
        {
            Behaviour sb = src as Behaviour;
            if (sb != null) ((Behaviour)dst).enabledFlag = sb.enabledFlag;
            foreach (FieldInfo f in Fields(src.GetType()))
            {
                object v = f.GetValue(src);
                object current = f.GetValue(dst);
                bool ok;
                object copy = CopyValue(v, current, out ok);
                if (ok)
                {
                    try { f.SetValue(dst, copy); } catch (FieldAccessException) { }
                }
            }
        }

        static bool IsPlain(Type t) { return t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal); }

        // ok=false: leave the field of the copy as its constructor made it
        object CopyValue(object v, object current, out bool ok)
        {
            ok = true;
            if (v == null) return null;
            Type t = v.GetType();
            if (IsPlain(t)) return v;
            Object uo = v as Object;
            if (!ReferenceEquals(uo, null)) { object m; return map.TryGetValue(uo, out m) ? m : v; }
            object done;
            if (!t.IsValueType && map.TryGetValue(v, out done)) return done;
            Delegate d = v as Delegate;
            if (d != null) return CopyDelegate(d);
            if (t.IsValueType)
            {
                if (!HasReferenceFields(t)) return v;
                object boxed = RuntimeCopy(v);
                CopyFields(v, boxed);
                return boxed;
            }
            Array arr = v as Array;
            // Unity serializes no multi-dimensional array: the clone's field stays null.
            if (arr != null && arr.Rank > 1) return null;
            if (arr != null)
            {
                Array na = Array.CreateInstance(t.GetElementType(), arr.Length);
                map[v] = na;
                for (int i = 0; i < arr.Length; i++) { bool eok; object e = CopyValue(arr.GetValue(i), null, out eok); na.SetValue(eok ? e : arr.GetValue(i), i); }
                return na;
            }
            if (t.IsGenericType)
            {
                IDictionary dict = v as IDictionary;
                if (dict != null)
                {
                    IDictionary nd = (IDictionary)TryNew(t);
                    if (nd == null) return v;
                    map[v] = nd;
                    foreach (DictionaryEntry e in dict) { bool k1, k2; object k = CopyValue(e.Key, null, out k1); object val = CopyValue(e.Value, null, out k2); nd[k1 ? k : e.Key] = k2 ? val : e.Value; }
                    return nd;
                }
                IList list = v as IList;
                if (list != null)
                {
                    IList nl = (IList)TryNew(t);
                    if (nl == null) return v;
                    map[v] = nl;
                    foreach (object e in list) { bool eok; object c = CopyValue(e, null, out eok); nl.Add(eok ? c : e); }
                    return nl;
                }
                Type gd = t.GetGenericTypeDefinition();
                if (gd == typeof(HashSet<>) || gd == typeof(Queue<>) || gd == typeof(Stack<>) || gd == typeof(LinkedList<>))
                {
                    // copy the elements through the enumerable constructor
                    List<object> items = new List<object>();
                    foreach (object e in (IEnumerable)v) { bool eok; object c = CopyValue(e, null, out eok); items.Add(eok ? c : e); }
                    if (gd == typeof(Stack<>)) items.Reverse();
                    Type et = t.GetGenericArguments()[0];
                    IList typed = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(et));
                    foreach (object e in items) typed.Add(e);
                    object n = Activator.CreateInstance(t, typed);
                    map[v] = n;
                    return n;
                }
            }
            // a LocalizedString is serialized by its table and entry, though it is also a dictionary of variables
            if (t.IsDefined(typeof(SerializableAttribute), false) && (!typeof(IEnumerable).IsAssignableFrom(t) || v is UnityEngine.Localization.LocalizedReference))
            {
                object n = RuntimeCopy(v);
                map[v] = n;
                CopyFields(v, n);
                return n;
            }
            // other objects are not serialized: keep the copy's own value if the constructor made one
            if (current != null) { ok = false; return null; }
            return v;
        }

        object CopyDelegate(Delegate d)
        {
            Delegate result = null;
            foreach (Delegate part in d.GetInvocationList())
            {
                Delegate np = part;
                Object target = part.Target as Object;
                object m;
                if (!ReferenceEquals(target, null) && map.TryGetValue(target, out m))
                {
                    try { np = Delegate.CreateDelegate(part.GetType(), m, part.Method); } catch { np = part; }
                }
                result = Delegate.Combine(result, np);
            }
            return result;
        }

        static readonly Dictionary<Type, bool> refFields = new Dictionary<Type, bool>();
        static bool HasReferenceFields(Type t)
        {
            bool r;
            if (refFields.TryGetValue(t, out r)) return r;
            refFields[t] = false;
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                Type ft = f.FieldType;
                if (!ft.IsValueType || (!IsPlain(ft) && HasReferenceFields(ft))) { r = true; break; }
            }
            refFields[t] = r;
            return r;
        }

        static object TryNew(Type t)
        {
            try { return Activator.CreateInstance(t, true); } catch { return null; }
        }
        static object RuntimeCopy(object v)
        {
            Type t = v.GetType();
            if (t.IsValueType) return System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
            object n = TryNew(t);
            return n ?? System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
        }
    }
}
