using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// <see cref="EnemyGadget"/> をプール管理する
    /// </summary>
    public interface IEnemyGadgetPool
    {
        /// <summary>
        /// プールから取得する
        /// </summary>
        EnemyGadget SpawnGadgetFromPool(EnemyGadgetSpawnObject spawnObject, Vector3 position, Quaternion rotation);

        /// <summary>
        /// 指定プレハブのアクティブな敵の数を数える
        /// </summary>
        int CountActive(EnemyGadgetSpawnObject spawnObject);
    }
}
