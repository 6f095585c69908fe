// Stand-in for UnityEngine.Texture2D: a width x height grid of colours (row 0 at the bottom) that SetPixel/ReadPixels change and PNG encodes; draws nothing.
namespace UnityEngine
{
    public class Texture2D : Texture
    {
        private Color[] pixels;
        private TextureFormat formatValue;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            formatValue = textureFormat;
            Allocate(width, height);
        }

        public TextureFormat format { get { return formatValue; } }

        internal void Allocate(int width, int height)
        {
            widthValue = width;
            heightValue = height;
            pixels = new Color[width * height];
        }

        internal void SetFormat(TextureFormat textureFormat) { formatValue = textureFormat; }

        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= widthValue || y >= heightValue) return;
            pixels[y * widthValue + x] = Stored(color);
        }

        public Color[] GetPixels()
        {
            return (Color[])pixels.Clone();
        }

        public void SetPixels(Color[] colors)
        {
            if (colors == null || colors.Length < pixels.Length)
                throw new System.ArgumentException("Array size must be at least width*height");
            for (int i = 0; i < pixels.Length; i++) pixels[i] = Stored(colors[i]);
        }

        /// <summary>Copies the pixels of the active render texture (its cleared colour) into this texture at (destX, destY).</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            RenderTexture rt = RenderTexture.active;
            Color fill = rt != null ? rt.clearColor : new Color(0f, 0f, 0f, 1f);
            int w = (int)source.width, h = (int)source.height;
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                    SetPixel(destX + x, destY + y, fill);
        }

        public void Apply() { }

        public void Apply(bool updateMipmaps) { }

        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }

        private Color Stored(Color c)
        {
            // 8-bit channels as the formats here hold them; RGB24 has no alpha.
            return new Color(Quantize(c.r), Quantize(c.g), Quantize(c.b), formatValue == TextureFormat.RGB24 ? 1f : Quantize(c.a));
        }

        private static float Quantize(float v)
        {
            return Mathf.Round(Mathf.Clamp01(v) * 255f) / 255f;
        }
    }
}
