/*
 * Counts damage events from the injected observable after each start and succeeds once the count
 * reaches hitCount. Each start disposes of the previous subscription and subscribes again, so hits
 * from an earlier run are not carried over.
 */
using Arbor;
using Arbor.BehaviourTree;
using UnityEngine;
using UniRx;
using Zenject;

namespace Gardador.SBW
{
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/EnemyDamageWait")]
    public class EnemyDamageWait : ActionBehaviour
    {

        [SerializeField] FlexibleInt hitCount = new FlexibleInt(1);

        [Inject] IEnemyDamageObservable enemyDamageObservable;

        int count;

        System.IDisposable damageSubscription;

        protected override void OnStart()
        {
            count = 0;
            damageSubscription?.Dispose();
            damageSubscription = enemyDamageObservable
                .OnDamage()
                .Subscribe(_ =>
                {
                    ++count;
                })
                .AddTo(this);
        }
        protected override void OnExecute()
        {
            // With hitCount 2, the node succeeds on the execution after the second hit. A value of
            // 0 or less succeeds on the first execution.
            if (hitCount.value <= count)
            {
                FinishExecute(true);
            }
        }
    }
}
