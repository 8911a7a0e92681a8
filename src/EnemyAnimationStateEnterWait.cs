/*
 * Succeeds once the animator reports entering the state named in stateName. The name is hashed
 * once in OnAwake and compared with hashes from the injected state observable. The subscription is
 * made on the first start and reused, while each start clears enterState.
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
    [AddBehaviourMenu("SBW/Enemy/EnemyAnimationStateEnterWait")]
    public class EnemyAnimationStateEnterWait : ActionBehaviour
    {
        [SerializeField] string stateName;

        [Inject] IEnemyAnimationStateObservable animationStateObservable;

        int stateNameHash;
        bool initialized;
        bool enterState;
        protected override void OnAwake()
        {
            stateNameHash = Animator.StringToHash(stateName);
        }
        protected override void OnStart()
        {
            enterState = false;
            if (initialized) { return; }

            animationStateObservable
                .OnStateEnter()
                .Where(stateHash => stateHash == stateNameHash && enterState == false)
                .Subscribe(_ =>
                {
                    enterState = true;
                });


            initialized = true;

        }
        protected override void OnExecute()
        {
            if (enterState)
            {
                FinishExecute(true);
            }
        }
    }
}
