/*
 * Service that makes the knockback controller ignore knockback or not, per a flag that defaults to
 * true, while its node runs. When the node ends, it puts back the state saved in OnStart.
 */
using Arbor;
using Arbor.BehaviourTree;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/EnemyKnockbackIgnoreNode")]
    public class EnemyKnockbackIgnoreNode : Service
    {
        [SerializeField] FlexibleBool ignoreKnockback = new FlexibleBool(true);

        private bool prev;

        [Inject] IEnemyKnockbackController knockbackController;

        protected override void OnStart()
        {
            prev = knockbackController.IsIgnoreKnockback;
            knockbackController.SetIgnoreKnockback(ignoreKnockback.value);
        }

        protected override void OnEnd()
        {
            knockbackController.SetIgnoreKnockback(prev);
        }
    }
}
