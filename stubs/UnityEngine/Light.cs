// Stand-in for UnityEngine.Light: type, colour, intensity and range of a light, kept as state; lights nothing.
namespace UnityEngine
{
    [DisallowMultipleComponent]
    public class Light : Behaviour
    {
        public LightType type = LightType.Point;
        public Color color = Color.white;
        public float intensity = 1f;
        public float range = 10f;
    }
}
