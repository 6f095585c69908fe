// Stand-in for UnityEngine.UI.ColorBlock: the tint colours of a Selectable's states, kept as state.
using System;

namespace UnityEngine.UI
{
    /// <summary>
    /// Unlike Unity's, the colours are plain fields and the struct defines no equality operators;
    /// the default values match Unity's.
    /// </summary>
    [Serializable]
    public struct ColorBlock
    {
        public Color normalColor;
        public Color highlightedColor;
        public Color pressedColor;
        public Color selectedColor;
        public Color disabledColor;
        public float colorMultiplier;
        public float fadeDuration;

        public static ColorBlock defaultColorBlock
        {
            get
            {
                ColorBlock c = new ColorBlock();
                c.normalColor = new Color(1f, 1f, 1f, 1f);
                c.highlightedColor = new Color(0.9607843f, 0.9607843f, 0.9607843f, 1f);
                c.pressedColor = new Color(0.7843137f, 0.7843137f, 0.7843137f, 1f);
                c.selectedColor = new Color(0.9607843f, 0.9607843f, 0.9607843f, 1f);
                c.disabledColor = new Color(0.7843137f, 0.7843137f, 0.7843137f, 0.5019608f);
                c.colorMultiplier = 1f;
                c.fadeDuration = 0.1f;
                return c;
            }
        }
    }
}
