/*
 * Signals a knockdown once the enemy has taken enough snowball hits while it can be knocked down.
 * Each damage event passes CanTransition first; snowball damage then raises a counter, and when
 * the counter reaches the threshold for the current player count, the condition fires and the
 * counter resets. Other damage, and damage while knocked down, dead or airborne, leaves the
 * counter unchanged.
 */
using UniRx;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    public class EnemyConditionObservableKnockdownDamage : EnemyConditionObservable
    {
        [SerializeField]
        private bool onlyGrounded = true;

        /// <summary>
        /// Hits needed by player count: index 0 for one player, the last entry for that count and
        /// above.
        /// </summary>
        [SerializeField]
        private int[] knockdownSnowBallHits = new []
        {
            2, 2, 2, 2
        };

        [Inject]
        private ILocomotorState status = null;

        [Inject]
        private IEnemyDamageObservable enemyDamageObservable = null;

        [Inject]
        private IEnemyDeadState enemyDeadStatus = null;

        [Inject]
        private IEnemyKnockdown enemyKnockdown = null;

        [Inject]
        private IPlayerList playerList = null;

        private int snowBallHitCount = 0;

        private void Start()
        {
            // TakeUntilDestroy ends the subscription along with this component.
            enemyDamageObservable.OnDamage()
                .TakeUntilDestroy(this)
                .Where(_ => CanTransition())
                .Subscribe(damageMessage =>
                {
                    if (!damageMessage.IsSnowBallDamage())
                    {
                        return;
                    }

                    snowBallHitCount++;

                    if (snowBallHitCount < KnockdownSnowBallHit())
                    {
                        return;
                    }

                    // When knockdown is ignored the counter is not reset, so it keeps climbing and
                    // each later snowball hit checks this flag again.
                    if (enemyKnockdown.IsIgnoreKnockdown)
                    {
                        return;
                    }

                    ConditionSatisfied();
                    snowBallHitCount = 0;
                });
        }

        private bool CanTransition()
        {
            if (enemyKnockdown.IsKnockdown)
            {
                return false;
            }
            
            if (enemyDeadStatus.IsDead)
            {
                return false;
            }

            if (onlyGrounded && !status.Grounded)
            {
                return false;
            }

            return true;
        }

        private int KnockdownSnowBallHit()
        {
            var defaultSnowBallHit = 2;

            // A null or empty table falls back to two hits.
            if (knockdownSnowBallHits == null || knockdownSnowBallHits.Length == 0)
            {
                return defaultSnowBallHit;
            }

            // e.g. three players give index 2; with four entries, five players clamp to index 3,
            // and zero players clamp to 0.
            var index = Mathf.Clamp(playerList.Players.Count - 1, 0, knockdownSnowBallHits.Length - 1);

            return knockdownSnowBallHits[index];
        }
    }
}
