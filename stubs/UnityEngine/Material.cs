// Stand-in for UnityEngine.Material: a shader and its named colours, floats, textures and keywords, kept as state; `new Material(Material)` copies them.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private Shader shaderValue;
        private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        private readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        private readonly Dictionary<string, Vector2> textureScales = new Dictionary<string, Vector2>();
        private readonly HashSet<string> keywords = new HashSet<string>();

        /// <summary>The renderer that made this material as its own instance (Renderer.material), or null.</summary>
        internal Renderer instanceOwner;

        public Material(Shader shader)
        {
            shaderValue = shader ?? Shader.Standard;
            name = "";
            // Only _Color starts set, to white, so any other colour reads as transparent black
            // until it is set; Unity instead takes each property's starting value from the shader.
            colors["_Color"] = Color.white;
        }

        public Material(Material source)
        {
            shaderValue = source.shaderValue;
            name = source.name;
            foreach (KeyValuePair<string, Color> p in source.colors) colors[p.Key] = p.Value;
            foreach (KeyValuePair<string, float> p in source.floats) floats[p.Key] = p.Value;
            foreach (KeyValuePair<string, Texture> p in source.textures) textures[p.Key] = p.Value;
            foreach (KeyValuePair<string, Vector2> p in source.textureScales) textureScales[p.Key] = p.Value;
            foreach (string k in source.keywords) keywords.Add(k);
        }

        public Shader shader
        {
            get { return shaderValue; }
            set { shaderValue = value; }
        }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        public Vector2 mainTextureScale
        {
            get { Vector2 v; return textureScales.TryGetValue("_MainTex", out v) ? v : new Vector2(1f, 1f); }
            set { textureScales["_MainTex"] = value; }
        }

        public void SetColor(string propertyName, Color value) { colors[propertyName] = value; }

        public Color GetColor(string propertyName)
        {
            Color c;
            return colors.TryGetValue(propertyName, out c) ? c : new Color(0f, 0f, 0f, 0f);
        }

        public void SetFloat(string propertyName, float value) { floats[propertyName] = value; }

        public void SetTexture(string propertyName, Texture value) { textures[propertyName] = value; }

        internal Texture GetTexture(string propertyName)
        {
            Texture t;
            return textures.TryGetValue(propertyName, out t) ? t : null;
        }
    }
}
