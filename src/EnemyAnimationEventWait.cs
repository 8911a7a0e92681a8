/*
 * Waits until an animation event with the configured name fires, then succeeds. The subscription
 * through the injected finder is made on the first start only and lasts as long as this component.
 */
using Arbor;
using Arbor.BehaviourTree;
using UnityEngine;
using UniRx;
using UniRx.Triggers;
using Zenject;

namespace Gardador.SBW
{
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/EnemyAnimationEventWait")]
    public class EnemyAnimationEventWait : ActionBehaviour
    {
        [SerializeField] FlexibleString eventName = new FlexibleString();

        [Inject] IEnemyAnimationEventObservableFinder finder;

        bool eventReceived = false;
        bool eventSubscribed;

        protected override void OnStart()
        {
            // Later starts only clear the flag, so an event from an earlier run does not finish
            // this run at once.
            eventReceived = false;
            if (!eventSubscribed)
            {
                eventSubscribed = true;

                finder
                .FindAnimationEventObservable(eventName.value)
                .Subscribe(_ =>
                {
                    eventReceived = true;
                })
                .AddTo(this);
            }
        }
        protected override void OnExecute()
        {
            if (eventReceived)
            {
                FinishExecute(true);
            }
        }
    }
}
