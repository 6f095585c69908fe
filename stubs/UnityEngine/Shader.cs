// Stand-in for UnityEngine.Shader: a named shader with the property names of Unity's built-in Standard shader; it draws nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        private static readonly Dictionary<string, Shader> known = new Dictionary<string, Shader>();

        internal static readonly string[] StandardProperties =
        {
            "_Color", "_MainTex", "_Cutoff", "_Glossiness", "_GlossMapScale", "_SmoothnessTextureChannel",
            "_Metallic", "_MetallicGlossMap", "_SpecularHighlights", "_GlossyReflections", "_BumpScale",
            "_BumpMap", "_Parallax", "_ParallaxMap", "_OcclusionStrength", "_OcclusionMap", "_EmissionColor",
            "_EmissionMap", "_DetailMask", "_DetailAlbedoMap", "_DetailNormalMapScale", "_DetailNormalMap",
            "_UVSec", "_Mode", "_SrcBlend", "_DstBlend", "_ZWrite"
        };

        private readonly string[] properties;

        private Shader(string shaderName, string[] propertyNames)
        {
            name = shaderName;
            properties = propertyNames;
        }

        /// <summary>The shader a new material gets when none is named: "Standard".</summary>
        internal static Shader Standard { get { return Find("Standard"); } }

        public static Shader Find(string name)
        {
            if (name == null) return null;
            Shader shader;
            if (!known.TryGetValue(name, out shader))
            {
                // Any name not yet known makes and keeps a new shader with only the _Color and
                // _MainTex properties, unlike Unity, whose Shader.Find gives null for a shader it
                // cannot find.
                shader = new Shader(name, name == "Standard" ? StandardProperties : new[] { "_Color", "_MainTex" });
                known[name] = shader;
            }
            return shader;
        }

        public int FindPropertyIndex(string propertyName)
        {
            return Array.IndexOf(properties, propertyName);
        }
    }
}
