/*
 * Calculator that resolves the transform for the bound id through the injected transform finder.
 * On every calculation it outputs whatever the finder returns, null included.
 */
using Arbor;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    /// アタッチしているトランスフォーム取得クラス
    /// </summary>
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/EnemyTransformGet")]
    public class EnemyTransformGet : Calculator
    {
        /// <summary>取得するトランスフォームのID</summary>
        [SerializeField] FlexibleField<EnemyTransformId> id;

        /// <summary>取得したトランスフォーム</summary>
        [SerializeField] OutputSlotTransform outputTransform;

        /// <summary>計算する時にコールされる</summary>
        public override void OnCalculate()
        {
            // This local name hides the component's own transform property inside this method.
            var transform = transformFinder.FindTransform(id.value);
            outputTransform.SetValue(transform);
        }


        // トランスフォームファインダー
        [Inject] IEnemyTransformFinder transformFinder = null;
    }
}
