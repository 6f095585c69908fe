// Stand-in for UnityEngine.TextureFormat: pixel formats of a Texture2D (RGB24 and RGBA32 are told apart by the PNG encoder).
namespace UnityEngine
{
    public enum TextureFormat
    {
        Alpha8 = 1,
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5
    }
}
