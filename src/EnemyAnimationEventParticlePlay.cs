/*
 * Starts the ParticlePlayer on the target transform when the event fires, and does nothing if the
 * target has none.
 */
using UnityEngine;

namespace Gardador.SBW
{
    [CreateAssetMenu(menuName = "Gardador/SBW/" + nameof(EnemyAnimationEventParticlePlay))]
    public class EnemyAnimationEventParticlePlay : EnemyAnimationEventBase
    {
        public override void Execute(AnimationEvent animationEvent, Transform tr)
        {
            var particle = tr.GetComponent<ParticlePlayer>();

            if (particle == null)
            {
                return;
            }

            particle.Play(false);
        }
    }
}
