// Stand-in for UnityStandardAssets.Effects.ExplosionPhysicsForce: the explosion's force setting, kept as state.
namespace UnityStandardAssets.Effects
{
    public class ExplosionPhysicsForce : UnityEngine.MonoBehaviour
    {
        public float explosionForce = 4;
    }
}
