// Stand-in for UnityStandardAssets.Effects.ExplosionPhysicsForce: one frame after it starts, pushes the rigidbodies around it away (force and radius grow with the ParticleSystemMultiplier beside it).
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace UnityStandardAssets.Effects
{
    public class ExplosionPhysicsForce : MonoBehaviour
    {
        public float explosionForce = 4;

        private IEnumerator Start()
        {
            // The values set right after Instantiate count, as in Unity.
            yield return null;
            ParticleSystemMultiplier m = GetComponent<ParticleSystemMultiplier>();
            float multiplier = m != null ? m.multiplier : 1f;
            float radius = 10f * multiplier;
            List<Rigidbody> pushed = new List<Rigidbody>();
            foreach (Collider c in Physics.OverlapSphere(transform.position, radius))
            {
                Rigidbody body = c.attachedRigidbody;
                if (body == null || pushed.Contains(body)) continue;
                pushed.Add(body);
                body.AddExplosionForce(explosionForce * multiplier, transform.position, radius, multiplier, ForceMode.Impulse);
            }
        }
    }
}
