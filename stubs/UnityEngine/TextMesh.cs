// Stand-in for UnityEngine.TextMesh: the 3D text an object shows, with its colour and size, kept as state.
namespace UnityEngine
{
    [DisallowMultipleComponent]
    public class TextMesh : Component
    {
        private string textValue = "";

        public string text
        {
            get { return textValue; }
            set { textValue = value; }
        }

        public Color color { get; set; } = Color.white;
    }
}
