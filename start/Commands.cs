// The start's command loop, one command a line (blank lines and # comments skipped):
//   frames N          run N frames
//   key K [N]         hold the key (KeyCode name like Space, LeftShift, A, or Input name like "left shift") for N frames (default 1); released after;
//                     K+K2 holds several together (LeftShift+UpArrow)
//   axis NAME V       set an input axis (Horizontal, Mouse X, Mouse ScrollWheel, ...) until changed
//   mouse X Y [B]     move the mouse to screen point X,Y; with B press button B there (one frame down, one frame up)
//   click PATH        click the UI element at scene path Root/Child/... (UnityStub.UiInput.Click)
//   set PATH VALUE    set a slider, input field, dropdown or toggle, firing its change event (UiInput.Set)
//   gui LABEL         press the IMGUI button with that label in the next OnGUI pass (UiInput.PressGui)
//   call PATH METHOD  invoke the [ExposeMethod] method on a component at PATH, as the inspector's button does
//   show [PATH]       print the skybox, then the objects under PATH (or every root): name, [on]/[off], position,
//                     components (a Light with its intensity), "text"
//   quit              stop
// A path step Name[N] is the Nth child called Name (from 1, in the order show lists them).
// A mistyped command or path prints "error: ..." and the run goes on.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityStub;
using Object = UnityEngine.Object;

public static class Commands
{
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

    static void Print(string line) { Engine.Log.WriteLine(line); }
    static void Error(string message) { Print("error: " + message); }

    // Runs one line; returns false when the run should stop (quit).
    public static bool Execute(string line)
    {
        if (line == null) return true;
        string text = line.Trim();
        if (text.Length == 0 || text.StartsWith("#")) return true;
        int sp = text.IndexOf(' ');
        string cmd = sp < 0 ? text : text.Substring(0, sp);
        string rest = sp < 0 ? "" : text.Substring(sp + 1).Trim();
        try
        {
            switch (cmd)
            {
                case "frames": Frames(rest); break;
                case "key": Key(rest); break;
                case "axis": Axis(rest); break;
                case "mouse": Mouse(rest); break;
                case "click": Click(rest); break;
                case "set": Set(rest); break;
                case "gui": Gui(rest); break;
                case "call": Call(rest); break;
                case "show": Show(rest); break;
                case "quit": return false;
                default: Error("unknown command '" + cmd + "'"); break;
            }
        }
        catch (Exception e)
        {
            Error(e.GetType().Name + ": " + e.Message);
        }
        return !Engine.QuitRequested;
    }

    static bool TryInt(string s, out int n) { return int.TryParse(s, NumberStyles.Integer, Inv, out n); }
    static bool TryFloat(string s, out float f) { return float.TryParse(s, NumberStyles.Float, Inv, out f); }

    static void Frames(string rest)
    {
        int n;
        if (!TryInt(rest, out n) || n < 0) { Error("frames needs a count: frames N"); return; }
        Engine.Step(n);
    }

    static bool ParseKey(string name, out KeyCode key)
    {
        if (Enum.TryParse(name, true, out key) && Enum.IsDefined(typeof(KeyCode), key) && !int.TryParse(name, out _)) return true;
        try { key = Engine.KeyFromName(name); return true; } catch (ArgumentException) { }
        return false;
    }

    static void Key(string rest)
    {
        string[] p = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        int n = 1;
        KeyCode key;
        if (p.Length == 0) { Error("key needs a KeyCode name: key K [N]"); return; }
        string name = p[0];
        if (p.Length > 1)
        {
            if (!TryInt(p[p.Length - 1], out n) || n < 1) { n = 1; name = rest; }
            else name = string.Join(" ", p, 0, p.Length - 1);
        }
        // "A+B" holds several keys together (e.g. LeftShift+UpArrow)
        List<KeyCode> keys = new List<KeyCode>();
        foreach (string part in name.Length > 1 ? name.Split('+') : new[] { name })
        {
            if (!ParseKey(part, out key)) { Error("unknown key '" + part + "'"); return; }
            keys.Add(key);
        }
        foreach (KeyCode k in keys) Engine.SetKey(k, true);
        try { Engine.Step(n); }
        finally { foreach (KeyCode k in keys) Engine.SetKey(k, false); }
    }

    static void Axis(string rest)
    {
        int sp = rest.LastIndexOf(' ');
        float v;
        if (sp < 0 || !TryFloat(rest.Substring(sp + 1), out v)) { Error("axis needs a name and a value: axis NAME V"); return; }
        Engine.SetAxis(rest.Substring(0, sp).Trim(), v);
    }

    static void Mouse(string rest)
    {
        string[] p = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        float x, y;
        int b = -1;
        if (p.Length < 2 || p.Length > 3 || !TryFloat(p[0], out x) || !TryFloat(p[1], out y) || (p.Length == 3 && (!TryInt(p[2], out b) || b < 0 || b > 6)))
        {
            Error("mouse needs a point and maybe a button: mouse X Y [B]");
            return;
        }
        Engine.SetMousePosition(new Vector3(x, y, 0f));
        if (b < 0) return;
        Engine.SetMouseButton(b, true);
        try { Engine.Step(1); }
        finally { Engine.SetMouseButton(b, false); }
        Engine.Step(1);
    }

    // ---- UI (UnityStub.UiInput from the ui stand-in) ----
    static void Click(string rest)
    {
        GameObject g = FindOrError(rest);
        if (g == null) return;
        if (!UiInput.Click(g)) Error("click at '" + rest + "' reached no handler");
    }

    static void Set(string rest)
    {
        // the path is the longest leading part that names an object; the rest is the value
        string path = null, value = null;
        if (rest.StartsWith("\""))
        {
            int end = rest.IndexOf('"', 1);
            if (end > 0) { path = rest.Substring(1, end - 1); value = rest.Substring(end + 1).Trim(); }
        }
        else
        {
            for (int i = rest.Length; i > 0; i = rest.LastIndexOf(' ', i - 1))
            {
                string candidate = rest.Substring(0, i).Trim();
                if (Find(candidate) != null) { path = candidate; value = i < rest.Length ? rest.Substring(i).Trim() : ""; break; }
                if (i <= 0) break;
            }
        }
        if (path == null)
        {
            Error("no object at path '" + rest + "'");
            return;
        }
        if (value.Length > 1 && value.StartsWith("\"") && value.EndsWith("\"")) value = value.Substring(1, value.Length - 2);
        GameObject g = Find(path);
        if (!UiInput.Set(g, value)) Error("cannot set '" + path + "' to '" + value + "'");
    }

    static void Gui(string rest)
    {
        if (rest.Length == 0) { Error("gui needs a button label: gui LABEL"); return; }
        if (rest.Length > 1 && rest.StartsWith("\"") && rest.EndsWith("\"")) rest = rest.Substring(1, rest.Length - 2);
        UiInput.PressGui(rest);
    }

    // ---- the editor's [ExposeMethod] buttons ----
    static void Call(string rest)
    {
        int sp = rest.LastIndexOf(' ');
        if (sp < 0) { Error("call needs a path and a method: call PATH METHOD"); return; }
        string path = rest.Substring(0, sp).Trim(), name = rest.Substring(sp + 1);
        GameObject g = FindOrError(path);
        if (g == null) return;
        foreach (Component c in g.GetComponents<Component>())
        {
            MethodInfo m = c.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (m == null) continue;
            if (!m.IsDefined(typeof(Ice.ExposeMethodAttribute), true)) { Error(c.GetType().Name + "." + name + " has no [ExposeMethod]"); return; }
            m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, null, null);
            return;
        }
        Error("no method '" + name + "' at '" + path + "'");
    }

    // ---- paths ----
    static GameObject FindOrError(string path)
    {
        if (path.Length > 1 && path.StartsWith("\"") && path.EndsWith("\"")) path = path.Substring(1, path.Length - 2);
        if (path.Length == 0) { Error("a path is needed"); return null; }
        GameObject g = Find(path);
        if (g == null) Error("no object at path '" + path + "'");
        return g;
    }

    // "Root/Child/Grandchild" from a scene root; inactive objects too. A step Name[N] is the Nth called Name, from 1.
    public static GameObject Find(string path)
    {
        if (string.IsNullOrEmpty(path)) return null;
        IEnumerable<Transform> level = Engine.Roots().Select(r => r.transform);
        Transform found = null;
        foreach (string step in path.Trim().Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
        {
            string name = step;
            int n = 1;
            Match m = Regex.Match(step, @"^(.*)\[(\d+)\]$");
            if (m.Success && !level.Any(t => t.name == step)) { name = m.Groups[1].Value; n = int.Parse(m.Groups[2].Value, Inv); }
            found = n < 1 ? null : level.Where(t => t.name == name).Skip(n - 1).FirstOrDefault();
            if (found == null) return null;
            level = found.Cast<Transform>();
        }
        return found == null ? null : found.gameObject;
    }

    public static string PathOf(GameObject g)
    {
        string p = g.name;
        for (Transform t = g.transform.parent; t != null; t = t.parent) p = t.name + "/" + p;
        return p;
    }

    // ---- show ----
    static void Show(string rest)
    {
        if (rest.Length > 1 && rest.StartsWith("\"") && rest.EndsWith("\"")) rest = rest.Substring(1, rest.Length - 2);
        if (rest.Length == 0)
        {
            Print(Sky());
            foreach (GameObject root in Engine.Roots()) ShowTree(root, 0);
            return;
        }
        GameObject g = FindOrError(rest);
        if (g == null) return;
        Print(Sky());
        ShowTree(g, 0);
    }

    static string Sky() { return "skybox " + (RenderSettings.skybox == null ? "none" : RenderSettings.skybox.name); }

    static void ShowTree(GameObject g, int depth)
    {
        Print(Describe(g, depth));
        foreach (Transform child in g.transform) ShowTree(child.gameObject, depth + 1);
    }

    public static string Describe(GameObject g, int depth)
    {
        StringBuilder sb = new StringBuilder();
        sb.Append(' ', depth * 2);
        sb.Append(g.name);
        sb.Append(g.activeSelf ? " [on]" : " [off]");
        Vector3 p = g.transform.position;
        sb.Append(string.Format(Inv, " ({0:0.##}, {1:0.##}, {2:0.##})", Round(p.x), Round(p.y), Round(p.z)));
        List<string> names = new List<string>();
        List<string> texts = new List<string>();
        foreach (Component c in g.GetComponents<Component>())
        {
            if (c is Transform && c.GetType() == typeof(Transform)) continue;
            Behaviour b = c as Behaviour;
            Light light = c as Light;
            names.Add(c.GetType().Name + (b != null && !b.enabled ? "(off)" : "") + (light != null ? string.Format(Inv, " intensity {0:0.###}", light.intensity) : ""));
            string t = TextOf(c);
            if (t != null) texts.Add(t);
        }
        if (names.Count > 0) sb.Append(" ").Append(string.Join(" ", names));
        foreach (string t in texts) sb.Append(" \"").Append(t.Replace("\n", "\\n")).Append("\"");
        return sb.ToString();
    }

    static double Round(float v) { double r = Math.Round(v, 2); return r == 0 ? 0 : r; }

    static string TextOf(Component c)
    {
        PropertyInfo pi = c.GetType().GetProperty("text", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, typeof(string), Type.EmptyTypes, null);
        if (pi == null || !pi.CanRead) return null;
        try { return (string)pi.GetValue(c); } catch { return null; }
    }
}
