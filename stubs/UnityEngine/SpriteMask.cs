// Stand-in for UnityEngine.SpriteMask: the sorting range a sprite mask acts on, kept as state.
namespace UnityEngine
{
    public class SpriteMask : Renderer
    {
        public Sprite sprite;
        public bool isCustomRangeActive;
        public int frontSortingLayerID;
        public int frontSortingOrder;
        public int backSortingLayerID;
        public int backSortingOrder;
    }
}
