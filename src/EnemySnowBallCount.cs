/*
 * Calculator that outputs the number of entries in the injected snowball list on every
 * calculation, whatever their state, with no filtering or caching.
 */
using Arbor;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    /// 雪玉リストの数取得クラス
    /// </summary>
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/EnemySnowBallCount")]
    public class EnemySnowBallCount : Arbor.Calculator
    {
        /// <summary>数</summary>
        [SerializeField] OutputSlotInt output;

        // 雪玉リスト
        [Inject] ISnowBallList snowBallList = null;

        /// <summary>計算する時にコールされる</summary>
        public override void OnCalculate()
        {
            output.SetValue(snowBallList.BallList.Count);
        }
    }
}
