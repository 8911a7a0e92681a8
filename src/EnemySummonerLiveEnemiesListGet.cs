/*
 * Calculator that outputs the transforms of the summoner's enemies that are neither dead nor
 * frozen, rebuilt from scratch on each calculation.
 */
using System.Collections.Generic;
using Arbor;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    /// 生きている敵一覧取得クラス
    /// </summary>
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/EnemySummonerLiveEnemiesListGet")]
    public class EnemySummonerLiveEnemiesListGet : Calculator
    {
        /// <summary>生きている敵一覧</summary>
        [SerializeField] OutputSlot<IList<Transform>> liveEnemies;

        // 召喚主
        [Inject] IEnemySummoner summoner = null;

        /// <summary>
        /// Reused across calculations; the output always points to this one list, so its contents
        /// change on every calculation.
        /// </summary>
        private List<Transform> enemies = new List<Transform>();

        /// <summary>計算</summary>
        public override void OnCalculate()
        {
            enemies.Clear();
            
            foreach (var enemy in summoner.SummonEnemies)
            {
                // Frozen enemies are left out even though they are not dead.
                if (enemy.Dead.IsDead || enemy.Freezable.IsFrozen)
                {
                    continue;
                }

                enemies.Add(enemy.transform);
            }
            
            liveEnemies.SetValue(enemies);
        }
    }
}
