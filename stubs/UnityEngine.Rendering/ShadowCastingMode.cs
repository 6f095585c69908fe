// Stand-in for UnityEngine.Rendering.ShadowCastingMode: how a renderer casts shadows (kept as state).
namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        Off = 0,
        On = 1,
        TwoSided = 2,
        ShadowsOnly = 3
    }
}
