// Stand-in for UnityEngine.SpriteMask: the sorting range a sprite mask acts on, kept as state.
namespace UnityEngine
{
    public class SpriteMask : Renderer
    {
        public bool isCustomRangeActive;
        public int frontSortingLayerID;
        public int frontSortingOrder;
    }
}
