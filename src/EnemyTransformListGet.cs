/*
 * Calculator that copies the transforms the injected finder returns for the bound id into a reused
 * list and outputs that list on every calculation.
 */
using System.Collections.Generic;
using Arbor;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    /// アタッチしているトランスフォーム取得クラス
    /// </summary>
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/EnemyTransformListGet")]
    public class EnemyTransformListGet : Calculator
    {
        /// <summary>取得するトランスフォームのID</summary>
        [SerializeField] FlexibleField<EnemyTransformId> id;

        /// <summary>取得したトランスフォーム</summary>
        [SerializeField] OutputSlot<List<Transform>> list;

        /// <summary>計算する時にコールされる</summary>
        public override void OnCalculate()
        {
            var transforms = transformFinder.FindTransformList(id.value);

            innerList.Clear();
            // A null result from the finder is treated as empty, so the output is an empty list,
            // not null.
            foreach (var transform in transforms ?? System.Array.Empty<Transform>())
            {
                innerList.Add(transform);
            }
            
            // The same list instance is output each time, so earlier holders see its contents
            // replaced.
            list.SetValue(innerList);
        }


        // トランスフォームファインダー
        [Inject] IEnemyTransformFinder transformFinder = null;

        // トランスフォームのリスト
        private List<Transform> innerList = new List<Transform>(16);
    }
}
