/*
 * Does the same lookup as the serialized-reference variant, but the reference comes through a
 * flexible field so another node can supply it. A missing reference or a missing stage object both
 * log an error and output this component's own transform.
 */
using Arbor;
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// ステージオブジェクトのトランスフォームを取得するクラス
    /// </summary>
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/EnemyGetStageTransformFlexible")]
    public class EnemyGetStageTransformFlexible : Calculator
    {
        [SerializeField] FlexibleField<EnemyStageObjectReference> reference;

        /// <summary>
        /// 返り値
        /// </summary>
        [SerializeField]
        OutputSlotTransform stageTransform;

        /// <summary>
        /// 取得計算
        /// </summary>
        public override void OnCalculate()
        {
            // Read once so both checks and the final output use the same reference.
            var r = reference.value;
            if (r == null)
            {
                Debug.LogError("reference is null");
                stageTransform.SetValue(transform);
                return;
            }

            if (r.StageObject == null)
            {
                Debug.LogError("StageObject is null. reference = " + r.name);
                stageTransform.SetValue(transform);
                return;
            }

            stageTransform.SetValue(r.StageObject.transform);
        }
    }
}
