/*
 * Decorator that passes while the animator is in one named state. It tracks this through state
 * enter and exit events instead of polling the animator. The name is hashed once at awake, the
 * subscriptions are made on the first start only, and the condition reads the flag those events
 * keep up to date.
 */
using Arbor;
using Arbor.BehaviourTree;
using UniRx;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    /// アニメーションステート変更
    /// </summary>
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/EnemyAnimationStateEqual")]
    public class EnemyAnimationStateEqual : Decorator
    {
        [SerializeField] FlexibleString stateName;

        // ステートハッシュ 
        private int stateNameHash;

        // 初期化済み
        private bool initialized;

        // アニメーションステート
        private bool inAnimationState;

        // アニメーションステートオブザーバブル
        [Inject] IEnemyAnimationStateObservable animationStateObservable = null;

        protected override void OnAwake()
        {
            // Hashed once so each event compares integers; changing the name after awake has no
            // effect.
            stateNameHash = Animator.StringToHash(stateName.value);
        }

        protected override void OnStart()
        {
            // Start can run each time the node is entered, so this guard stops the subscriptions
            // from piling up.
            if (initialized)
            {
                return;
            }

            initialized = true;

            // Enter only sets the flag when it is not already set; AddTo ends the subscription
            // when this component is destroyed.
            animationStateObservable.OnStateEnter()
                .Where((stateHash) => { return stateHash == stateNameHash && !inAnimationState; })
                .Subscribe(_ => { inAnimationState = true; })
                .AddTo(this);

            animationStateObservable.OnStateExit()
                .Where((stateHash) =>
                {
                    return stateHash == stateNameHash && inAnimationState;
                })
                .Subscribe(_ => { inAnimationState = false; })
                .AddTo(this);
        }

        protected override bool OnConditionCheck()
        {
            return inAnimationState;
        }
    }
}
