// Stand-in for UnityEngine.Texture: base of textures, with a size in pixels; draws nothing.
namespace UnityEngine
{
    public class Texture : Object
    {
        internal int widthValue;
        internal int heightValue;

        public int width { get { return widthValue; } }

        public int height { get { return heightValue; } }
    }
}
