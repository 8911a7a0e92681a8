/*
 * Plays or stops every particle system under this object, including inactive children, as one
 * group. The list is gathered in Start, so before Start has run the array is still null.
 */
using UnityEngine;

namespace Gardador.SBW {

    public class ParticleBinder : MonoBehaviour {
        private ParticleSystem[] particleSystems;

        protected void Start() {
            particleSystems = GetComponentsInChildren<ParticleSystem>(true);
        }

        /// <summary>
        /// パーティクルシステムの停止
        /// </summary>
        public void StopParticleSystem() {
            foreach (var particle in particleSystems) {
                particle.Stop(true);
            }
        }

        public void PlayParticleSystem() {
            foreach (var particle in particleSystems) {
                particle.Play(true);
            }
        }
    }
}
