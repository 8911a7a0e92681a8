/*
 * Destroys its GameObject once the longest-running particle system on it or its children has
 * finished.
 */
using UnityEngine;

namespace Gardador
{
    public class AutoDestroyParticle : MonoBehaviour
    {
        void Start()
        {
            var ps = this.GetComponentsInChildren<ParticleSystem>();
            float time = 0.0f;
        
            foreach (var p in ps)
            {
                // Duration plus constant start lifetime; for example, 2+1 and 1.5+3 give a 4.5
                // second delay.
                var duration = p.main.duration + p.main.startLifetime.constant;
                if (time < duration)
                {
                    time = duration;
                }
            }

            Destroy(this.gameObject, time);
        }
    }
}
