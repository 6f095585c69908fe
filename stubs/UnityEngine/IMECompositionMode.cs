// Stand-in for UnityEngine.IMECompositionMode: input method mode (kept only).
namespace UnityEngine
{
    public enum IMECompositionMode { Auto = 0, On = 1, Off = 2 }
}
