// Finds message methods (Awake, Update, OnTriggerEnter, ...) by name through reflection, private ones too, and calls them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace UnityStub
{
    internal static class Messages
    {
        static readonly Dictionary<(Type, string), MethodInfo[]> cache = new Dictionary<(Type, string), MethodInfo[]>();
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        // all methods of that name with 0 or 1 parameters, most derived first
        internal static MethodInfo[] Find(Type type, string name)
        {
            MethodInfo[] result;
            var key = (type, name);
            if (cache.TryGetValue(key, out result)) return result;
            List<MethodInfo> list = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(Flags))
                    if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition && !m.IsAbstract) list.Add(m);
            result = list.ToArray();
            cache[key] = result;
            return result;
        }

        internal static bool Has(Type type, string name) { return Find(type, name).Length > 0; }

        static MethodInfo Pick(MethodInfo[] methods, object arg, bool hasArg)
        {
            MethodInfo zero = null;
            foreach (MethodInfo m in methods)
            {
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 0) { if (zero == null) zero = m; if (!hasArg) return m; continue; }
                Type pt = ps[0].ParameterType;
                if (hasArg && (arg == null ? !pt.IsValueType : pt.IsInstanceOfType(arg))) return m;
                if (!hasArg && ps[0].IsOptional) return m;
            }
            if (zero != null) return zero;
            // With no argument and only one-parameter methods, this stub still picks one, and Call
            // passes null or the parameter type's default. Unity does not call such a method; it
            // logs that the function requires a parameter.
            foreach (MethodInfo m in methods) if (m.GetParameters().Length == 1) return m;
            return null;
        }

        // Calls the message; exceptions are logged as Unity does. Returns whether a receiver was found.
        internal static bool Call(object target, string name, object arg, bool hasArg)
        {
            MethodInfo[] methods = Find(target.GetType(), name);
            if (methods.Length == 0) return false;
            MethodInfo m = Pick(methods, arg, hasArg);
            if (m == null) return false;
            ParameterInfo[] ps = m.GetParameters();
            object[] args;
            if (ps.Length == 0) args = null;
            else
            {
                object a = arg;
                if (!hasArg && ps[0].IsOptional) a = ps[0].DefaultValue;
                else if (a == null && ps[0].ParameterType.IsValueType) a = Activator.CreateInstance(ps[0].ParameterType);
                else if (a != null && !ps[0].ParameterType.IsInstanceOfType(a))
                {
                    try { a = Convert.ChangeType(a, ps[0].ParameterType); } catch { return false; }
                }
                args = new object[] { a };
            }
            object ret;
            try { ret = m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return true; }
            catch (Exception e) { Debug.LogException(e); return true; }
            IEnumerator routine = ret as IEnumerator;
            MonoBehaviour mb = target as MonoBehaviour;
            if (routine != null && mb != null) Engine.StartCoroutine(mb, routine);
            return true;
        }
    }
}
