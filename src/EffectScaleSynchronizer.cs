/*
 * Scales this object to follow a particle system's size-over-lifetime curves and turns its
 * collider on only during part of the playback. Each frame it reads the progress from 0 to 1, sets
 * the local scale from it, and enables the collider while progress is between 0.001 and
 * colliderEnableDuration.
 */
using UnityEngine;

namespace Gardador.SBW {
    public class EffectScaleSynchronizer : MonoBehaviour {
        [SerializeField]
        private ParticleSystem particle = null;

        [SerializeField]
        [Range(0, 1)]
        private float colliderEnableDuration = 0.9f;

        [SerializeField]
        private bool durationIsStartLifeTime = false;

        [SerializeField]
        private float scaleMultiplier = 1f;

        private Collider effectCollider;

        private void Start() {
            effectCollider = GetComponent<Collider>();
        }

        private void Update()
        {
            var progress = particle.GetParticleProgress(durationIsStartLifeTime);

            var scale = Vector3.zero;
            // Near-zero progress, including a stopped system, collapses the scale to zero.
            if (progress > 0.001)
            {
                scale = particle.CalculateParticleScale(progress) * scaleMultiplier;
            }

            transform.localScale = scale;

            if (effectCollider == null)
            {
                return;
            }

            // With colliderEnableDuration 0.9 the collider is off for the last tenth of playback.
            effectCollider.enabled = (progress > 0.001) && (progress < colliderEnableDuration);
        }

        private void OnEnable() {
            if (effectCollider == null) {
                return;
            }

            // Keeps the collider off until the next Update decides from progress.
            effectCollider.enabled = false;
        }

        private void OnDisable() {
            if (effectCollider == null) {
                return;
            }

            effectCollider.enabled = false;
        }
    }

}
