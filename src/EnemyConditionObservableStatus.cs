/*
 * Fires the condition when the watched enemy status emits true, unless the enemy is knocked down
 * or dead at that moment. The status stream is looked up by statusId from the injected status
 * observable, and the subscription ends when this component is destroyed.
 */
using UniRx;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    public class EnemyConditionObservableStatus : EnemyConditionObservable
    {
        [SerializeField]
        private EnemyStatusId statusId = null;

        [Inject]
        private IEnemyDeadState enemyDeadStatus = null;

        [Inject]
        private IEnemyKnockdown enemyKnockdown = null;

        [Inject]
        private IEnemyStatusObservable eventObservable = null;

        private void Start()
        {
            eventObservable.Find(statusId).Subscribe(statusOn =>
            {
                if (!CanTransition())
                {
                    return;
                }

                // Emitted false values never fire the condition.
                if (!statusOn)
                {
                    return;
                }

                ConditionSatisfied();
            }).AddTo(this);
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

            return true;
        }

        private void OnDestroy()
        {
            enemyKnockdown = null;
            enemyDeadStatus = null;
        }
    }
}
