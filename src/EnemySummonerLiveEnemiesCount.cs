/*
 * Calculator that writes the injected summoner's live enemy count to the integer output slot on
 * every calculation, with no filtering or caching of its own.
 */
using Arbor;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    /// 生きている敵の数をカウントする計算クラス
    /// </summary>
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/EnemySummonerLiveEnemiesCount")]
    public class EnemySummonerLiveEnemiesCount : Calculator
    {
        /// <summary>総数</summary>
        [SerializeField] OutputSlotInt count;

        // 召喚主
        [Inject] IEnemySummoner summoner = null;


        /// <summary>計算</summary>
        public override void OnCalculate()
        {
            count.SetValue(summoner.LiveEnemiesCount);
        }
    }
}
