/*
 * Rolling attack trigger that sends its own damage type. When the hit does not land and the
 * message reports a player drill kick, it applies the drill kick's shock-wave damage at the
 * player's position through the injected damage applier.
 */
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    public class NinjaDaemonRollingAttackTrigger : EnemyAttackTrigger
    {
        [Inject]
        private IEnemyDamageApplier damageApplier = null;

        /// <summary>
        /// One message is reused for every shock wave and refreshed before each use, so none is
        /// allocated per hit.
        /// </summary>
        private EnemyDamageMassage damageMassage = new EnemyDamageMassage();

        protected override DamageResult OnExecuteHitReaction(Collider other, 
            IDamageApplicable damageApplicable)
        {
            var offsetDirection = other.transform.position - transform.position;
            offsetDirection.y = 0;
            // Knockback is computed as in the base class: the horizontal direction scaled by
            // KnockBackPower.
            var knockBackDirection = offsetDirection.normalized * KnockBackPower;

            var damageMessage = new NinjaDaemonRollingDamage(DamageAmount, 
                knockBackDirection, DamageLayer);
            var damageResult = damageApplicable.ApplyDamage(damageMessage);

            if (damageResult.IsHit == false)
            {
                if (damageMessage.IsPlayerDrillKick())
                {
                    // アタックを弾いたらドリルキックの衝撃波を飛ばす
                    damageMassage.Refresh(damageMessage.DrillKickShockWaveDamage,
                        other.transform.position, 0);
                    damageApplier.ApplyDamage(damageMassage, out var isHit);
                }
            }    

            return damageResult;
        }
    }
}
