// Host-side helper of the stand-in (not Unity API): joins the rendering stand-ins to the engine's frame loop (visibility at the end of each frame) and puts their static state back to Unity's defaults on Engine.Reset.
using System.Runtime.CompilerServices;
using UnityEngine;

namespace UnityStub
{
    internal static class RenderHooks
    {
        private static bool hooked;

        [ModuleInitializer]
        internal static void Hook()
        {
            if (hooked) return;
            hooked = true;
            Engine.FrameEnd += Visibility.Update;
            Engine.Resetting += Reset;
        }

        private static void Reset()
        {
            Visibility.Reset();
            Screen.SetResolution(1920, 1080, false);
            Cursor.visible = true;
            Cursor.lockState = CursorLockMode.None;
            QualitySettings.ResetLevel();
            RenderSettings.ResetDefaults();
            RenderTexture.active = null;
        }
    }
}
