// Stand-in helper (not Unity API): the project's layer-name table that LayerMask reads; the start fills it.
using System.Collections.Generic;

namespace UnityStub
{
    public static class Layers
    {
        static readonly string[] names = new string[32];

        static Layers() { Reset(); }

        /// <summary>Back to Unity's built-in layers only: 0 Default, 1 TransparentFX, 2 Ignore Raycast, 4 Water, 5 UI.</summary>
        public static void Reset()
        {
            for (int i = 0; i < names.Length; i++) names[i] = "";
            names[0] = "Default";
            names[1] = "TransparentFX";
            names[2] = "Ignore Raycast";
            names[4] = "Water";
            names[5] = "UI";
        }

        /// <summary>Names layer <paramref name="layer"/> (0..31), as the project's tag manager would.</summary>
        public static void Set(int layer, string name)
        {
            names[layer] = name ?? "";
        }

        /// <summary>The layer's name, or "" when unnamed.</summary>
        public static string Get(int layer)
        {
            return layer >= 0 && layer < names.Length ? names[layer] : "";
        }

        /// <summary>The layer with that name, or -1.</summary>
        public static int IndexOf(string name)
        {
            if (string.IsNullOrEmpty(name)) return -1;
            for (int i = 0; i < names.Length; i++)
                if (names[i] == name) return i;
            return -1;
        }
    }
}
