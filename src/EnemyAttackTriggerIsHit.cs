/*
 * Decorator that latches true once the assigned attack trigger reports a hit. It subscribes at
 * awake and clears the latch each time the node starts.
 */
using Arbor;
using Arbor.BehaviourTree;
using UniRx;
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// ヒットしたかどうか
    /// </summary>
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/EnemyAttackTriggerIsHit")]
    public class EnemyAttackTriggerIsHit : Decorator
    {
        /// <summary>アタックトリガー</summary>
        [SerializeField] EnemyAttackTrigger attackTrigger;

        // ヒットフラグ
        private bool hit;


        protected override void OnAwake()
        {
            base.OnAwake();
            attackTrigger.OnHit
                .Subscribe(_ => { hit = true; })
                .AddTo(this);
        }

        protected override void OnStart()
        {
            base.OnStart();
            // Reset here so a hit from an earlier run does not make this run pass.
            hit = false;
        }

        protected override bool OnConditionCheck()
        {
            return hit;
        }
    }
}
