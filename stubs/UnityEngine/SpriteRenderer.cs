// Stand-in for UnityEngine.SpriteRenderer: shows a sprite tinted by a colour; its bounds are the sprite's; draws nothing.
namespace UnityEngine
{
    [DisallowMultipleComponent]
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public SpriteMaskInteraction maskInteraction = SpriteMaskInteraction.None;

        internal override bool TryGetLocalBounds(out Bounds local)
        {
            if (sprite != null)
            {
                local = sprite.bounds;
                return true;
            }
            local = new Bounds(Vector3.zero, Vector3.zero);
            return false;
        }
    }
}
