// Input state behind UnityEngine.Input: what the start holds now, and the edges of the current frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityStub
{
    internal static class InputState
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();      // fed between frames
        static HashSet<KeyCode> thisFrame = new HashSet<KeyCode>();          // state during the frame
        static HashSet<KeyCode> lastFrame = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly HashSet<string> buttonsHeld = new HashSet<string>();
        static HashSet<string> buttonsThis = new HashSet<string>();
        static HashSet<string> buttonsLast = new HashSet<string>();
        static string typed = "";
        internal static string inputString = "";
        internal static Vector3 mousePosition;
        static Vector3 mouseFed;
        static Vector3 lastMouse;
        static Vector2 mouseDelta;

        internal static void Reset()
        {
            held.Clear(); thisFrame.Clear(); lastFrame.Clear(); axes.Clear();
            buttonsHeld.Clear(); buttonsThis.Clear(); buttonsLast.Clear();
            typed = ""; inputString = "";
            mousePosition = mouseFed = lastMouse = Vector3.zero; mouseDelta = Vector2.zero;
        }

        internal static void SetKey(KeyCode key, bool down) { if (down) held.Add(key); else held.Remove(key); }
        internal static void SetButton(string name, bool down) { if (down) buttonsHeld.Add(name); else buttonsHeld.Remove(name); }
        internal static void SetAxis(string name, float value) { axes[name] = value; }
        internal static void SetMouse(Vector3 pos) { mouseFed = pos; }
        internal static void Type(string text) { typed += text; }

        // called at the start of every frame
        internal static void BeginFrame()
        {
            HashSet<KeyCode> t = lastFrame; lastFrame = thisFrame; thisFrame = t;
            thisFrame.Clear(); thisFrame.UnionWith(held);
            HashSet<string> b = buttonsLast; buttonsLast = buttonsThis; buttonsThis = b;
            buttonsThis.Clear(); buttonsThis.UnionWith(buttonsHeld);
            inputString = typed; typed = "";
            lastMouse = mousePosition;
            mousePosition = mouseFed;
            mouseDelta = new Vector2(mousePosition.x - lastMouse.x, mousePosition.y - lastMouse.y);
        }

        internal static bool Held(KeyCode k) { return thisFrame.Contains(k); }
        internal static bool Down(KeyCode k) { return thisFrame.Contains(k) && !lastFrame.Contains(k); }
        internal static bool Up(KeyCode k) { return !thisFrame.Contains(k) && lastFrame.Contains(k); }
        internal static bool AnyHeld() { return thisFrame.Count > 0; }
        internal static bool AnyDown() { foreach (KeyCode k in thisFrame) if (!lastFrame.Contains(k)) return true; return false; }

        static readonly Dictionary<string, KeyCode> names = BuildNames();
        static Dictionary<string, KeyCode> BuildNames()
        {
            Dictionary<string, KeyCode> d = new Dictionary<string, KeyCode>(StringComparer.OrdinalIgnoreCase);
            for (char c = 'a'; c <= 'z'; c++) d[c.ToString()] = (KeyCode)c;
            for (int i = 0; i <= 9; i++) { d[i.ToString()] = KeyCode.Alpha0 + i; d["[" + i + "]"] = KeyCode.Keypad0 + i; }
            for (int i = 1; i <= 15; i++) d["f" + i] = KeyCode.F1 + (i - 1);
            for (int i = 0; i <= 6; i++) d["mouse " + i] = KeyCode.Mouse0 + i;
            d["up"] = KeyCode.UpArrow; d["down"] = KeyCode.DownArrow; d["left"] = KeyCode.LeftArrow; d["right"] = KeyCode.RightArrow;
            d["left shift"] = KeyCode.LeftShift; d["right shift"] = KeyCode.RightShift;
            d["left ctrl"] = KeyCode.LeftControl; d["right ctrl"] = KeyCode.RightControl;
            d["left alt"] = KeyCode.LeftAlt; d["right alt"] = KeyCode.RightAlt;
            d["left cmd"] = KeyCode.LeftCommand; d["right cmd"] = KeyCode.RightCommand;
            d["space"] = KeyCode.Space; d["return"] = KeyCode.Return; d["enter"] = KeyCode.KeypadEnter;
            d["escape"] = KeyCode.Escape; d["backspace"] = KeyCode.Backspace; d["tab"] = KeyCode.Tab; d["delete"] = KeyCode.Delete;
            d["insert"] = KeyCode.Insert; d["home"] = KeyCode.Home; d["end"] = KeyCode.End; d["page up"] = KeyCode.PageUp; d["page down"] = KeyCode.PageDown;
            d["[+]"] = KeyCode.KeypadPlus; d["[-]"] = KeyCode.KeypadMinus; d["[*]"] = KeyCode.KeypadMultiply; d["[/]"] = KeyCode.KeypadDivide; d["[.]"] = KeyCode.KeypadPeriod;
            d["equals"] = KeyCode.Equals; d["-"] = KeyCode.Minus; d["="] = KeyCode.Equals; d["+"] = KeyCode.Plus; d[","] = KeyCode.Comma; d["."] = KeyCode.Period; d["/"] = KeyCode.Slash;
            d["numlock"] = KeyCode.Numlock; d["caps lock"] = KeyCode.CapsLock; d["scroll lock"] = KeyCode.ScrollLock;
            return d;
        }
        internal static KeyCode KeyFromName(string name)
        {
            KeyCode k;
            if (name != null && names.TryGetValue(name, out k)) return k;
            throw new ArgumentException("Input Key named: " + name + " is unknown");
        }

        static float KeyAxis(KeyCode neg, KeyCode pos, KeyCode altNeg, KeyCode altPos)
        {
            float v = 0f;
            if (Held(pos) || Held(altPos)) v += 1f;
            if (Held(neg) || Held(altNeg)) v -= 1f;
            return v;
        }
        internal static float Axis(string name)
        {
            float v;
            if (axes.TryGetValue(name, out v) && v != 0f) return v;
            // Held keys here give exactly -1, 0 or 1 at once, as Unity's GetAxisRaw does; Unity's
            // GetAxis instead eases toward those values over several frames.
            switch (name)
            {
                case "Horizontal": return KeyAxis(KeyCode.LeftArrow, KeyCode.RightArrow, KeyCode.A, KeyCode.D);
                case "Vertical": return KeyAxis(KeyCode.DownArrow, KeyCode.UpArrow, KeyCode.S, KeyCode.W);
                case "Mouse X": return mouseDelta.x * 0.1f;
                case "Mouse Y": return mouseDelta.y * 0.1f;
            }
            // Any other axis name that was never fed reads 0 in this stub, unlike Unity, which
            // throws an ArgumentException for an axis that is not set up.
            return 0f;
        }
        internal static bool Button(string name, int mode)
        {
            bool now = buttonsThis.Contains(name), before = buttonsLast.Contains(name);
            KeyCode a = KeyCode.None, b = KeyCode.None;
            switch (name)
            {
                case "Fire1": a = KeyCode.Mouse0; b = KeyCode.LeftControl; break;
                case "Fire2": a = KeyCode.Mouse1; b = KeyCode.LeftAlt; break;
                case "Fire3": a = KeyCode.Mouse2; b = KeyCode.LeftShift; break;
                case "Jump": a = KeyCode.Space; break;
                case "Submit": a = KeyCode.Return; b = KeyCode.KeypadEnter; break;
                case "Cancel": a = KeyCode.Escape; break;
            }
            if (a != KeyCode.None)
            {
                now |= thisFrame.Contains(a) || thisFrame.Contains(b);
                before |= lastFrame.Contains(a) || lastFrame.Contains(b);
            }
            // A name other than these six that was never fed reads false in this stub, unlike
            // Unity, which throws an ArgumentException for a button that is not set up.
            if (mode == 0) return now;
            if (mode == 1) return now && !before;
            return !now && before;
        }
    }
}
