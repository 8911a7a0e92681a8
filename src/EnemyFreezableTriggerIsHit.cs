/*
 * Decorator fed by this object's trigger enter and stay events. It latches on the first collider
 * that carries a freezable component and writes that freezable to the output slot. The latch is
 * cleared each time the node starts.
 */
using Arbor;
using Arbor.BehaviourTree;
using UniRx;
using UniRx.Triggers;
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// 凍結にヒットしたかどうか
    /// </summary>
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/EnemyFreezableTriggerIsHit")]
    public class EnemyFreezableTriggerIsHit : Decorator
    {
        /// <summary>出力スロットフリーザブル</summary>
        [SerializeField] OutputSlot<IFreezable> outputFreezable;

        // ヒットフラグ
        private bool hit;

        // 敵のレイヤー値
        private int enemyLayer;


        protected override void OnAwake()
        {
            enemyLayer = LayerMask.NameToLayer("Enemy");

            // Stay is watched as well as enter, so a collider already overlapping when the node
            // starts still counts.
            this.OnTriggerStayAsObservable().Subscribe(collider => { OnHit(collider); }).AddTo(this);

            this.OnTriggerEnterAsObservable().Subscribe((collider) => { OnHit(collider); }).AddTo(this);
        }

        protected override void OnStart()
        {
            base.OnStart();
            hit = false;
        }

        protected override bool OnConditionCheck()
        {
            return hit;
        }

        private void OnHit(Collider collider)
        {
            // Once latched, later colliders are ignored and the output keeps the first freezable.
            if (hit) { return; }

            if (collider.gameObject.TryGetComponent(out IFreezable freezable))
            {
                // Colliders on the Enemy layer whose damage trigger ignores enemy ice ball damage
                // are skipped.
                if (collider.gameObject.layer == enemyLayer &&
                    collider.gameObject.TryGetComponent(out EnemyDamageTrigger damageTrigger) &&
                    damageTrigger.IgnoreEnemyIceBallDamage)
                {
                    return;
                }
                

                outputFreezable.SetValue(freezable);
                hit = true;
            }
        }
    }
}
