/*
 * Raises a Cinemachine camera impulse at the target's position from the definition and default
 * velocity of an assigned impulse source, without instantiating it.
 */
using UnityEngine;

namespace Gardador.SBW
{
    [CreateAssetMenu(menuName = "Gardador/SBW/" + nameof(EnemyAnimationEventCinemachineImpulse))]
    public class EnemyAnimationEventCinemachineImpulse : EnemyAnimationEventBase
    {
        [SerializeField]
        private Cinemachine.CinemachineImpulseSource impulseSourcePrefab = null;

        public override void Execute(AnimationEvent animationEvent, Transform tr)
        {
            // With no source assigned the event is skipped.
            if (impulseSourcePrefab == null)
            {
                return;
            }

            impulseSourcePrefab.m_ImpulseDefinition.CreateEvent(tr.position, impulseSourcePrefab.m_DefaultVelocity);
        }
    }
}
