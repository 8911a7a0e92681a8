/*
 * Exposes wave spawning: the leader count for a wave number, the spawn point array, and a stream
 * pairing each spawned enemy with its wave.
 */
using System;
using UniRx;

namespace Gardador.SBW
{
    public interface IEnemyWaveSpawner
    {
        /// <summary>
        /// ウェーブに出現するリーダー数を取得する
        /// </summary>
        /// <param name="wave">ウェーブ数</param>
        int GetLeaderCount(int wave);

        EnemySpawnPoint[] SpawnPoints { get; }

        /// <summary>
        /// 敵が出現した時のイベントを登録
        /// </summary>
        IObservable<(EnemyBehaviour enemy, int wave)> OnSpawnEnemy();
    }
}
