/*
 * Service that overrides whether the enemy can be frozen while its node runs, saving the
 * processor's Freezable flag in OnStart and restoring it in OnEnd.
 */
using Arbor;
using Arbor.BehaviourTree;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/EnemyFreezeEnableNode")]
    public class EnemyFreezeEnableNode : Service
    {
        [SerializeField]
        private FlexibleBool freezable;

        [Inject]
        private IEnemyFreezeProcessor freezeProcessor;

        private bool prev;
        protected override void OnStart()
        {
            base.OnStart();

            prev = freezeProcessor.Freezable;
            // Example: Freezable was true and freezable is set to false, so freezing is blocked
            // during the node and true is restored at end.
            freezeProcessor.Freezable = freezable.value;
        }

        protected override void OnEnd()
        {
            freezeProcessor.Freezable = prev;
            base.OnEnd();
        }
    }
}
