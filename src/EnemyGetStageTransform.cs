/*
 * Calculator that outputs the transform of the stage object held by a serialized reference. If the
 * reference or its stage object is missing, it logs an error and outputs this component's own
 * transform instead.
 */
using Arbor;
using UnityEngine;
using UnityEngine.Serialization;

namespace Gardador.SBW
{
    /// <summary>
    /// ステージオブジェクトのトランスフォームを取得するクラス
    /// </summary>
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/EnemyGetStageTransform")]
    public class EnemyGetStageTransform : Calculator
    {
        /// <summary>
        /// FormerlySerializedAs keeps values that were saved under the field name label.
        /// </summary>
        [SerializeField, FormerlySerializedAs("label")]
        EnemyStageObjectReference reference;

        [SerializeField]
        OutputSlotTransform stageTransform;

        /// <summary>
        /// 取得計算
        /// </summary>
        public override void OnCalculate()
        {
            if (reference == null)
            {
                Debug.LogError("reference is null");
                // Outputting this component's own transform still gives downstream nodes a
                // non-null value.
                stageTransform.SetValue(transform);
                return;
            }

            if (reference.StageObject == null)
            {
                Debug.LogError("StageObject is null. reference = " + reference.name);
                stageTransform.SetValue(transform);
                return;
            }

            stageTransform.SetValue(reference.StageObject.transform);
        }
    }
}
