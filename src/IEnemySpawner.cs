/*
 * Declares enemy spawning. It covers an awaitable, cancellable notice effect at a pose and
 * synchronous spawning from an EnemySpawnParam passed by readonly reference. It also keeps a pool
 * cache count per spawn object, which can be read, increased and built into instances.
 */
using System.Threading;
using Cysharp.Threading.Tasks;
using UniRx;
using UnityEngine;

namespace Gardador.SBW
{
    public interface IEnemySpawner
    {
        /// <summary>
        /// 出現誘導エフェクトを出す
        /// </summary>
        UniTask SpawnNoticeEffect(Vector3 position, Quaternion rotation, CancellationToken token);

        /// <summary>
        /// 敵を出現させる
        /// </summary>
        EnemyBehaviour Spawn(in EnemySpawnParam param);
        
        /// <summary>
        /// Paired with AddPoolCache; both key the count by EnemySpawnObject.
        /// </summary>
        int GetPoolCache(EnemySpawnObject spawnObject);
        void AddPoolCache(EnemySpawnObject spawnObject, int count);
        
        /// <summary>
        /// プールキャッシュ用インスタンスを生成し、初期化する
        /// </summary>
        void CreatePoolCache();
    }
}
