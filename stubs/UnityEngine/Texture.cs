// Stand-in for UnityEngine.Texture: base of textures, with a size in pixels; draws nothing.
namespace UnityEngine
{
    public class Texture : Object
    {
        internal int widthValue;
        internal int heightValue;

        public virtual int width
        {
            get { return widthValue; }
            set { widthValue = value; }
        }

        public virtual int height
        {
            get { return heightValue; }
            set { heightValue = value; }
        }
    }
}
