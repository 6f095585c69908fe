// Stand-in for UnityStandardAssets.Effects.ParticleSystemMultiplier: the particle size/speed multiplier, kept as state.
namespace UnityStandardAssets.Effects
{
    public class ParticleSystemMultiplier : UnityEngine.MonoBehaviour
    {
        public float multiplier = 1;
    }
}
