/*
 * Calculator that copies a reference's stage transforms into an internal list and outputs that
 * list. It reports dirty only when the bound reference differs from the one last calculated.
 */
using System.Collections.Generic;
using Arbor;
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// ステージオブジェクトのトランスフォームを取得するクラス
    /// </summary>
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/EnemyStageTransformListGet")]
    public class EnemyStageTransformListGet : Calculator
    {
        [SerializeField] FlexibleField<EnemyStageObjectReference> reference;

        /// <summary>
        /// ステージオブジェクトのリスト
        /// </summary>
        [SerializeField]
        OutputSlot<IList<Transform>> outputList;

        // キャッシュされているリファレンス
        private EnemyStageObjectReference cachedReference;

        /// <summary>
        /// ダーティーかどうか
        /// </summary>
        /// <returns>ダーティーならtrue</returns>
        public override bool OnCheckDirty()
        {
            return cachedReference != reference.value;
        }

        /// <summary>
        /// 計算時コール関数
        /// </summary>
        public override void OnCalculate()
        {
            // Cached before the null check, so a null reference is remembered and stops reporting
            // dirty until it changes.
            cachedReference = reference.value;

            if (cachedReference == null)
            {
                Debug.LogError("reference is null");
                return;
            }
            
            innerList.Clear();

            foreach (var property in cachedReference.StageObjects)
            {
                innerList.Add(property);
            }

            // The same list object is output every time, so anyone holding it sees its contents
            // replaced on each rebuild.
            outputList.SetValue(innerList);
        }

        //トランスフォームの内部リスト
        private readonly List<Transform> innerList = new List<Transform>();
    }
}
