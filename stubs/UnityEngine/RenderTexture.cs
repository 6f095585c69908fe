// Stand-in for UnityEngine.RenderTexture: a camera target of a size; Camera.Render leaves the camera's clear colour in it, which ReadPixels copies.
namespace UnityEngine
{
    public class RenderTexture : Texture
    {
        public static RenderTexture active;

        /// <summary>The colour the last Camera.Render into this texture cleared it to.</summary>
        internal Color clearColor = new Color(0f, 0f, 0f, 0f);

        public RenderTexture(int width, int height, int depth)
        {
            widthValue = width;
            heightValue = height;
        }
    }
}
