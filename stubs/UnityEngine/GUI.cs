// Stand-in for UnityEngine.GUI: immediate-mode controls; labels and windows are recorded for the host, window contents run at once, and a button is "pressed" when the host asked for it (UnityStub.UiInput.PressGui).
using System;

namespace UnityEngine
{
    public static class GUI
    {
        public delegate void WindowFunction(int id);

        static GUI()
        {
            // The host side resets GUI state and records items per frame.
            UnityStub.UiInput.Hook();
        }

        /// <summary>While false, controls are shown but cannot be pressed.</summary>
        public static bool enabled { get; set; } = true;

        internal static void CheckInGui()
        {
            if (!UnityStub.Engine.InGui) throw new ArgumentException("You can only call GUI functions from inside OnGUI.");
        }

        public static void Label(Rect position, string text)
        {
            CheckInGui();
            UnityStub.UiInput.GuiDrawn("Label", text);
        }

        /// <summary>Runs the window's function now, so its controls take part in this pass; the rect comes back unchanged.</summary>
        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
        {
            CheckInGui();
            UnityStub.UiInput.GuiDrawn("Window", text);
            if (func != null) func(id);
            return clientRect;
        }
    }
}
