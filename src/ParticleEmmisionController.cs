/*
 * Turns emission on or off for a set of particle systems without stopping them, so particles
 * already emitted finish their lifetime.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public class ParticleEmmisionController : MonoBehaviour
    {
        [SerializeField]
        private ParticleSystem[] particles = default;

        public void Resume()
        {
            foreach (var x in particles)
            {
                // Empty array slots are skipped.
                if (x == null) { continue; }

                var emission = x.emission;
                emission.enabled = true;
            }
        }

        public void Pause()
        {
            foreach (var x in particles)
            {
                if (x == null) { continue; }

                var emission = x.emission;
                emission.enabled = false;
            }
        }
    }
}
