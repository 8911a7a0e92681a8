/*
 * Succeeds once the animator reports leaving the state named in stateName, matched by the hash
 * computed in OnAwake. One subscription is made on the first start and bound to this component's
 * lifetime with AddTo; each start clears exitState.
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
    [AddBehaviourMenu("SBW/Enemy/EnemyAnimationStateExitWait")]
    public class EnemyAnimationStateExitWait : ActionBehaviour
    {
        [SerializeField] string stateName;

        [Inject] IEnemyAnimationStateObservable animationStateObservable;

        int stateNameHash;
        bool initialized;
        bool exitState;
        protected override void OnAwake()
        {
            stateNameHash = Animator.StringToHash(stateName);
        }
        protected override void OnStart()
        {
            exitState = false;
            if (initialized) { return; }

            animationStateObservable
                .OnStateExit()
                .Where(stateHash => stateHash == stateNameHash && exitState == false)
                .Subscribe(_ =>
                {
                    exitState = true;
                })
                .AddTo(this);

            initialized = true;
        }
        protected override void OnExecute()
        {
            if (exitState)
            {
                FinishExecute(true);
            }
        }
    }
}
