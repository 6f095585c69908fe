// Stand-in for UnityEngine.TextMesh: the 3D text an object shows, with its colour and size, kept as state.
namespace UnityEngine
{
    [DisallowMultipleComponent]
    public class TextMesh : Component
    {
        public string text = "Hello World";
        public Color color = Color.white;
        public int fontSize;
    }
}
