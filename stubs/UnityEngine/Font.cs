// Stand-in for UnityEngine.Font: a font asset, kept by name; nothing is rendered.
namespace UnityEngine
{
    public class Font : Object
    {
        public Font() { }

        public Font(string name)
        {
            this.name = name;
        }
    }
}
