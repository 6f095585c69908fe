// Stand-in for UnityEngine.Input: keys, axes, buttons and mouse fed by the start through UnityStub.Engine.
using UnityStub;

namespace UnityEngine
{
    public class Input
    {
        public static bool GetKey(KeyCode key) { return InputState.Held(key); }
        public static bool GetKeyDown(KeyCode key) { return InputState.Down(key); }
        public static bool GetKeyUp(KeyCode key) { return InputState.Up(key); }
        public static bool GetKey(string name) { return InputState.Held(InputState.KeyFromName(name)); }
        public static bool GetKeyDown(string name) { return InputState.Down(InputState.KeyFromName(name)); }
        public static bool GetKeyUp(string name) { return InputState.Up(InputState.KeyFromName(name)); }

        public static float GetAxis(string axisName) { return InputState.Axis(axisName); }

        public static bool GetMouseButtonDown(int button) { return InputState.Down(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return InputState.Up(KeyCode.Mouse0 + button); }

        public static Vector3 mousePosition { get { return InputState.mousePosition; } }
        public static bool anyKey { get { return InputState.AnyHeld(); } }
        public static bool anyKeyDown { get { return InputState.AnyDown(); } }
        public static string inputString { get { return InputState.inputString; } }
    }
}
