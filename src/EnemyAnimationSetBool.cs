/*
 * Service that writes a boolean animator parameter when its node starts; the parameter keeps that
 * value after the node ends.
 */
using Arbor;
using Arbor.BehaviourTree;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/EnemyAnimationSetBool")]
    public class EnemyAnimationSetBool : Service
    {
        [SerializeField] string parameterName;
        [SerializeField] FlexibleBool boolValue;

        [Inject] IEnemyAnimator animator;

        int parameterId;

        protected override void OnAwake()
        {
            // The name is hashed only once, while boolValue is read again on every start, so a
            // bound value can differ between runs.
            parameterId = Animator.StringToHash(parameterName);
        }

        protected override void OnStart()
        {
            animator.SetBool(parameterId, boolValue.value);
        }
    }
}
