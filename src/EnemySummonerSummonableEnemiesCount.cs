/*
 * Calculator that asks the injected summoner how many enemies it can still summon and writes that
 * number to the integer output slot on every calculation.
 */
using Arbor;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    /// 召喚可能な敵をカウントするクラス
    /// </summary>
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/EnemySummonerSummonableEnemiesCount")]
    public class EnemySummonerSummonableEnemiesCount : Calculator
    {
        /// <summary>総数</summary>
        [SerializeField] OutputSlotInt count;

        // 召喚主
        [Inject] IEnemySummoner summoner = null;

        /// <summary>計算</summary>
        public override void OnCalculate()
        {
            count.SetValue(summoner.SummonableEnemiesCount());
        }
    }
}
