/*
 * Service that switches the knockback controller's DrillKickShockWaveOnly setting, true by
 * default, for the span of its node. The prior setting is read in OnStart and written back in
 * OnEnd.
 */
using Arbor;
using Arbor.BehaviourTree;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/EnemyKnockbackDrillKickShockWaveOnlyNode")]
    public class EnemyKnockbackDrillKickShockWaveOnlyNode : Service
    {
        private bool prev;

        [SerializeField] FlexibleBool drillKickShockWaveOnly = new FlexibleBool(true);

        [Inject] IEnemyKnockbackController knockbackController;

        protected override void OnStart()
        {
            prev = knockbackController.DrillKickShockWaveOnly;
            // The value is read on each start, so a bound field can change it between runs.
            knockbackController.SetDrillKickShockWaveOnly(drillKickShockWaveOnly.value);
        }

        protected override void OnEnd()
        {
            knockbackController.SetDrillKickShockWaveOnly(prev);
        }
    }
}
