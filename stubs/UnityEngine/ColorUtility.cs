// Stand-in for UnityEngine.ColorUtility: a colour as an HTML hex string.
using System;

namespace UnityEngine
{
    public static class ColorUtility
    {
        /// <summary>
        /// "RRGGBBAA" in upper-case hex, each channel clamped to 0..1 and rounded to 0..255.
        /// </summary>
        public static string ToHtmlStringRGBA(Color color)
        {
            return Channel(color.r) + Channel(color.g) + Channel(color.b) + Channel(color.a);
        }

        private static string Channel(float value)
        {
            int b = (int)Math.Round(Math.Clamp(value, 0f, 1f) * 255f);
            return b.ToString("X2");
        }
    }
}
