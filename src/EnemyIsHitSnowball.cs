/*
 * Decorator driven by damage events. A snowball hit received while the node is being re-evaluated
 * sets a flag, and the next condition check consumes it. With hitAbort on, the check fails on that
 * hit and passes otherwise; with it off, it passes only on the hit.
 */
using Arbor;
using Arbor.BehaviourTree;
using UnityEngine;
using Zenject;
using UniRx;

namespace Gardador.SBW
{
    /// <summary>
    /// 雪玉にヒットしたかどうか
    /// </summary>
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/EnemyIsHitSnowball")]
    public class EnemyIsHitSnowBall : Decorator
    {
        [SerializeField] private bool hitAbort = true;

        // エネミーのダメージオブザーバブル
        [Inject] IEnemyDamageObservable enemyDamageObservable = null;

        // 雪玉ヒットフラグ
        private bool hitSnowBall;

        // 初期化したか
        private bool initialized;

        protected override bool OnConditionCheck()
        {
            var buff = hitSnowBall;
            // Cleared on read so each hit affects only one check.
            hitSnowBall = false;

            if (!hitAbort)
            {
                return buff;
            }

            return !buff;
        }

        protected override void OnStart()
        {
            // The subscription is made once; TakeUntilDestroy ends it along with this component.
            if (initialized)
            {
                return;
            }

            initialized = true;

           
            enemyDamageObservable.OnDamage()
                .TakeUntilDestroy(this)
                .Subscribe(damageMessage =>
                {
                    // Hits that arrive outside re-evaluation are dropped, not stored.
                    if (!isRevaluation)
                    {
                        return;
                    }
                    
                    if (!damageMessage.IsSnowBallDamage())
                    {
                        return;
                    }

                    hitSnowBall = true;
                });
        }
    }
}
