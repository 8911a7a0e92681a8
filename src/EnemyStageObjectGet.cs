/*
 * Calculator that outputs the game object of the stage object held by the serialized reference. It
 * does no null checks, so both the reference and its stage object must be assigned.
 */
using Arbor;
using UnityEngine;
using UnityEngine.Serialization;

namespace Gardador.SBW
{
    /// <summary>
    /// ステージオブジェクトを取得するクラス
    /// </summary>
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/EnemyStageObjectGet")]
    public class EnemyStageObjectGet : Calculator
    {
        [SerializeField, FormerlySerializedAs("label")]
        EnemyStageObjectReference reference;

        /// <summary>
        /// ステージオブジェクト
        /// </summary>
        [SerializeField]
        OutputSlotGameObject stageObject;

        /// <summary>
        /// 取得計算
        /// </summary>
        public override void OnCalculate()
        {
            stageObject.SetValue(reference.StageObject.gameObject);
        }
    }
}
