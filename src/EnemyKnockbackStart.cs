/*
 * Passes the configured knockback force and duration to the injected knockback controller and
 * reports success at once, so the action does not wait for the knockback duration.
 */
using Arbor;
using Arbor.BehaviourTree;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    /// Enemyのノックバック動作を開始するアクション。
    /// </summary>
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/EnemyKnockbackStart")]
    public class EnemyKnockbackStart : ActionBehaviour
    {
        [SerializeField, Tooltip("ノックバック力")]
        private FlexibleVector3 knockbackForce;
        [SerializeField, Tooltip("ノックバック動作時間")]
        private FlexibleFloat knockbackDuration;

        [Inject] private IEnemyKnockbackController knockbackController;

        protected override void OnExecute()
        {
            knockbackController.StartKnockback(knockbackForce.value, knockbackDuration.value);
            FinishExecute(true);
        }
    }
}
