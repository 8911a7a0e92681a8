/*
 * Decorator that passes when the bound stage object reference is the same object the injected base
 * position getter currently reports, compared by reference.
 */
using Arbor;
using Arbor.BehaviourTree;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    /// 待機場所一致デコレータ
    /// </summary>
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/BaseLocationEqual")]
    public class EnemyBaseLocationEqual : Decorator
    {
        [SerializeField] FlexibleField<EnemyStageObjectReference> stageObjectReference;
        [Inject] IEnemyBasePositionGetter getter = null;

        protected override bool OnConditionCheck()
        {
            return stageObjectReference.value == getter.StageObjectReference;
        }
    }
}
