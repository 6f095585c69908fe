// Stand-in for UnityEngine.SpriteMaskInteraction: how a SpriteRenderer reacts to sprite masks (kept as state).
namespace UnityEngine
{
    public enum SpriteMaskInteraction
    {
        None = 0,
        VisibleInsideMask = 1,
        VisibleOutsideMask = 2
    }
}
