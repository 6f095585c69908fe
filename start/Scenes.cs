// Scene registry: finds every [Scene] builder in the start and registers it with the engine.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityStub;

/// <summary>
/// Collects one (attribute, method) pair for each [Scene] on each static method in this assembly,
/// so one method can build several scenes. The pairs are registered by Index, then by ordinal Name.
/// Each builder invokes its method by reflection and rethrows the inner exception with its own
/// stack, so a builder's error surfaces as itself.
/// </summary>
public static class Scenes
{
    public static void RegisterAll()
    {
        List<KeyValuePair<SceneAttribute, MethodInfo>> found = new List<KeyValuePair<SceneAttribute, MethodInfo>>();
        foreach (Type t in typeof(Scenes).Assembly.GetTypes())
            foreach (MethodInfo m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                foreach (SceneAttribute a in m.GetCustomAttributes<SceneAttribute>())
                    found.Add(new KeyValuePair<SceneAttribute, MethodInfo>(a, m));
        // Example: "Game" and "Notes", both at the default Index 100, register as Game then Notes,
        // and an Index of 5 would precede both.
        foreach (KeyValuePair<SceneAttribute, MethodInfo> kv in found.OrderBy(k => k.Key.Index).ThenBy(k => k.Key.Name, StringComparer.Ordinal))
        {
            MethodInfo m = kv.Value;
            Engine.RegisterScene(kv.Key.Name, () =>
            {
                try { m.Invoke(null, null); }
                catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException ?? e).Throw(); }
            });
        }
    }
}
