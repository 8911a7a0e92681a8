/*
 * Calculator that asks the injected stage object occupier for its occupied transform on every
 * calculation and passes the result straight to the output slot.
 */
using Arbor;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    /// ステージオブジェクトの占有クラス
    /// </summary>
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/EnemyGetStageOccupiedTransform")]
    public class EnemyGetStageOccupiedTransform : Calculator
    {
        [SerializeField] OutputSlotTransform outTransform;
        [Inject] IEnemyStageObjectOccupier occupier = null;

        /// <summary>占有する計算</summary>
        public override void OnCalculate()
        {
            outTransform.SetValue(occupier.GetOccupiedTransform());
        }
    }
}
