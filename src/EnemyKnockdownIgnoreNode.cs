/*
 * Service that makes the knockdown controller ignore knockdown or not, per a flag that defaults to
 * true, while its node runs. When the node ends, it puts back the state saved in OnStart.
 */
using Arbor;
using Arbor.BehaviourTree;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/EnemyKnockdownIgnoreNode")]
    public class EnemyKnockdownIgnoreNode : Service
    {
        [SerializeField] FlexibleBool ignoreKnockdown = new FlexibleBool(true);

        private bool prev;

        [Inject] IEnemyKnockdownController knockdownController;

        protected override void OnStart()
        {
            prev = knockdownController.IsIgnoreKnockdown;
            knockdownController.SetIgnoreKnockdown(ignoreKnockdown.value);
        }

        protected override void OnEnd()
        {
            knockdownController.SetIgnoreKnockdown(prev);
        }
    }
}
