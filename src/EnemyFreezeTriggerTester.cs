/*
 * Freezes any IFreezable that enters or stays in this object's trigger, using this object's
 * position as the freeze origin; both trigger streams are disposed with the component.
 */
using System;
using UnityEngine;
using UniRx;
using UniRx.Triggers;

namespace Gardador.SBW
{
    public class EnemyFreezeTriggerTester : MonoBehaviour
    {
        int enemyLayer;

        protected void Awake()
        {
            enemyLayer = LayerMask.NameToLayer("Enemy");


            this.OnTriggerStayAsObservable()
                .Subscribe(collider => OnHit(collider))
                .AddTo(this);

            this.OnTriggerEnterAsObservable()
                .Subscribe(collider => OnHit(collider))
                .AddTo(this);
        }

        private void OnHit(Collider collider)
        {
            if (collider.gameObject.TryGetComponent<IFreezable>(out var freezable))
            {
                // Only Enemy-layer objects whose EnemyDamageTrigger opts out of ice ball damage
                // are skipped; Enemy-layer objects without that component are still frozen.
                if (collider.gameObject.layer == enemyLayer)
                {
                    if (collider.gameObject.TryGetComponent<EnemyDamageTrigger>(out var EnemyDamageTrigger))
                    {
                        //ザコ敵を巻き込み凍結ダメージを与えないなら
                        if (EnemyDamageTrigger.IgnoreEnemyIceBallDamage == true)
                        {
                            return;
                        }
                    }
                }
                

                // The stay stream also calls this, so the freeze is applied again on each physics
                // step while the overlap lasts.
                freezable.Freeze(999.0f, transform.position);
            }
        }
    }
}
