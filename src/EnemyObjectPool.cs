/*
 * Owns one Unity ObjectPool of enemies per spawn object and plans how many to pre-instantiate.
 * Counts queue up through AddCache, often as per-wave maxima from CreateEnemyCacheFromWaveSpawner.
 * CreatePoolCache then instantiates and activates that many of each type and tracks them until
 * each reports it is standing by in its pool, which IsLoadComplete polls. Spawn takes an instance
 * from the matching pool, creating the pool on first use, and hands it the pool and the clear
 * signal. Initialize must run before anything is instantiated.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.Pool;
using Zenject;

namespace Gardador.SBW {

    /// <summary>
    /// 敵オブジェクト管理クラス
    /// 敵生成スポナークラスからの生成リタイアを管理する
    /// </summary>
    public class EnemyObjectPool : IDisposable {

        /// <summary>
        /// Pools are keyed by spawn object reference. A key gets its pool once and keeps it until
        /// Clear.
        /// </summary>
        Dictionary<EnemySpawnObject, ObjectPool<EnemyBehaviour>> poolDictionary = new Dictionary<EnemySpawnObject, ObjectPool<EnemyBehaviour>>();
        /// <summary>
        /// Holds pending pre-instantiation counts per spawn object. AddCache accumulates them, and
        /// CreatePoolCache consumes and empties them.
        /// </summary>
        Dictionary<EnemySpawnObject, int> spawnCountDictionary = new Dictionary<EnemySpawnObject, int>();

        /// <summary>
        /// Handed to every enemy in AssignObjectPool and fired by Clear before the pools are
        /// disposed.
        /// </summary>
        private Subject<Unit> onClearLoop = new Subject<Unit>();

        /// <summary>
        /// Preloaded instances not yet confirmed as standing by in their pool; IsLoadComplete reads
        /// this list.
        /// </summary>
        private List<EnemyBehaviour> loadWaitEnemyList = new List<EnemyBehaviour>(64);

        Transform parentTransform = null;
        DiContainer container = null;

        public void Initialize(Transform parentTransform, DiContainer container)
        {
            this.parentTransform = parentTransform;
            this.container = container;
        }

        /// <summary>
        /// 敵生成スポナーに登録された敵オブジェクトの生成
        /// </summary>
        public EnemyBehaviour Spawn(EnemySpawnObject spawnObject, Vector3 position, Quaternion rotation)
        {
            // A null spawn object yields null instead of an enemy, so callers must check the
            // result.
            if (spawnObject == null)
            {
                return null;
            }

            if (!poolDictionary.TryGetValue(spawnObject, out var pool))
            {
                pool = CreatePool(spawnObject, 0);
                poolDictionary.Add(spawnObject, pool);
            }

            // The pool has no get action, so the instance comes out inactive: either freshly
            // instantiated or deactivated on release. OnSpawnFromObjectPool then receives the
            // requested position and rotation.
            EnemyBehaviour enemy = pool.Get();
            // A preloaded instance taken out is loaded; the load wait no longer waits for it to stand by.
            loadWaitEnemyList.Remove(enemy);
            enemy.AssignObjectPool(pool, onClearLoop);
            enemy.OnSpawnFromObjectPool(position, rotation);

            return enemy;
        }

        /// <summary>
        /// プールキャッシュ数の追加
        /// </summary>
        /// <param name="spawnObject">敵識別ObjectID</param>
        /// <param name="count">キャッシュを追加する数</param>
        public void AddCache(EnemySpawnObject spawnObject, int count) {

            // Counts add up: AddCache(A, 3) followed by AddCache(A, 2) leaves 5 pending until
            // CreatePoolCache runs.
            if (spawnCountDictionary.TryGetValue(spawnObject, out var currentCacheCount)) {
                spawnCountDictionary[spawnObject] = currentCacheCount + count;
            }
            else {
                spawnCountDictionary.Add(spawnObject, count);
            }
        }

        /// <summary>
        /// プールキャッシュ数の取得
        /// </summary>
        /// <param name="spawnObject">敵識別ObjectID</param>
        /// <returns>結果</returns>
        public int GetCache(EnemySpawnObject spawnObject) {
            // Reports only the pending count. It drops back to 0 once CreatePoolCache empties the
            // table, whatever the pools hold.
            if (spawnCountDictionary.TryGetValue(spawnObject, out var count)) {
                return count;
            }

            return 0;
        }

        /// <summary>
        /// プールキャッシュオブジェクト生成
        /// </summary>
        public void CreatePoolCache() {
            // Starts a fresh load wait, so instances from an earlier call are no longer tracked.
            loadWaitEnemyList.Clear();

            foreach (var cache in spawnCountDictionary) {

                // An existing pool is reused as is. The count only sizes the initial capacity of a
                // pool created here.
                if (!poolDictionary.TryGetValue(cache.Key, out var pool)) {
                    pool = CreatePool(cache.Key, cache.Value);
                    poolDictionary.Add(cache.Key, pool);
                }

                for (int i = 0; i < cache.Value; i++) {
                    // None of these instances are released back in this loop, so they stay checked
                    // out. IsLoadComplete waits until each reports StandbyOnAssignedPool.
                    EnemyBehaviour enemy = pool.Get();
                    enemy.SetInstantiateFromPoolPreLoad();
                    enemy.AssignObjectPool(pool, onClearLoop);
                    // The preload flag and pool are set before activation, so anything the enemy
                    // runs on enabling already sees both.
                    enemy.gameObject.SetActive(true);

                    this.loadWaitEnemyList.Add(enemy);
                }
            }

            // Emptied so that a second call does not instantiate the same counts again.
            spawnCountDictionary.Clear();
        }

        /// <summary>
        /// プールキャッシュオブジェクト生成ロードが完了しているか
        /// </summary>
        public bool IsLoadComplete() {
            // An empty wait list counts as complete.
            foreach (var enemy in loadWaitEnemyList) {
                if (!enemy.StandbyOnAssignedPool) {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// プールの生成
        /// </summary>
        private ObjectPool<EnemyBehaviour> CreatePool(EnemySpawnObject spawnObject, int capacity) {
            // The arguments are create, get (none), release, destroy, collection check on, default
            // capacity and maximum size 200. With the check on, releasing an instance already in
            // the pool throws. Releases beyond 200 held items go to actionOnDestroy instead.
            return new ObjectPool<EnemyBehaviour>(() => InstantiateEnemyBehaviour(spawnObject), null, actionOnRelease, actionOnDestroy, true, capacity, 200);
        }

        /// <summary>
        /// プールに戻る
        /// </summary>
        private void actionOnRelease(EnemyBehaviour enemy) {
            enemy.gameObject.SetActive(false);
        }

        /// <summary>
        /// プールの容量を超えている
        /// </summary>
        private void actionOnDestroy(EnemyBehaviour enemy) {
            GameObject.Destroy(enemy.gameObject);
        }

        /// <summary>
        /// オブジェクトの生成
        /// Addressableを使用した場合は、GetなどのAPI
        /// </summary>
        private EnemyBehaviour InstantiateEnemyBehaviour(EnemySpawnObject spawnObject) {
            // Instantiated through the Zenject container so the prefab's components get their
            // injections, and parented under the transform from Initialize. The container is null
            // before Initialize and after Dispose.
            EnemyBehaviour behaviour = this.container.InstantiatePrefabForComponent<EnemyBehaviour>(spawnObject.EnemyBehaviourPrefab, new Vector3(0f, 10000f, 0f), Quaternion.identity, this.parentTransform );
            // Deactivated at once so that new and released instances leave the pool in the same
            // state.
            behaviour.gameObject.SetActive(false);
            return behaviour;
        }

        /// <summary>
        /// オブジェクトキャッシュのクリア
        /// </summary>
        public void Clear() {
            loadWaitEnemyList.Clear();

            // Fired before the pools are disposed, so subscribers hear of the clear while their
            // pools still exist. Disposing a pool destroys only the instances currently held in
            // it.
            onClearLoop.OnNext(Unit.Default);

            foreach (var cache in poolDictionary) {
                cache.Value.Dispose();
            }

            this.poolDictionary.Clear();
            this.spawnCountDictionary.Clear();
        }

        public void Dispose() {
            this.Clear();

            this.onClearLoop.Dispose();
            this.container = null;
            this.parentTransform = null;
            // After Dispose the dictionaries are null, so this object cannot be used again.
            this.poolDictionary = null;
            this.spawnCountDictionary = null;
        }

        /// <summary>
        /// 敵プールキャッシュ生成
        /// WaveSpawnerから集計してキャッシュする
        /// </summary>
        public void CreateEnemyCacheFromWaveSpawner(IEnemyWaveSpawner waveSpawner) {

            //現在出現している敵で、最大必要な量をspawnModelCount
            var spawnModelCount = new Dictionary<EnemySpawnObject, int>();

            //Waveの最大数分のDictionaryを生成 Index = Waveで参照
            var waveSpawners = new Dictionary<EnemySpawnObject, int>[waveSpawner.GetLastWave() + 1];

            //WaveSpawnerの出現リストから、Waveごとの敵データを集計する
            foreach (var enemy in waveSpawner.SpawnPoints) {
                if (enemy.SpawnObject == null) {
                    continue;
                }

                // Wave indexes the array directly, so it must lie between 0 and GetLastWave().
                // Waves with no usable spawn points keep a null entry.
                var modelDictioanry = waveSpawners[enemy.Wave];

                if (modelDictioanry == null) {
                    modelDictioanry = new Dictionary<EnemySpawnObject, int>();
                    waveSpawners[enemy.Wave] = modelDictioanry;
                }

                //敵データが生成されているか
                if (modelDictioanry.TryGetValue(enemy.SpawnObject, out var currentCount)) {
                    modelDictioanry[enemy.SpawnObject] = currentCount + 1;
                }
                else {
                    modelDictioanry.Add(enemy.SpawnObject, 1);
                }
            }

            //敵データ別で、Waveごとの最大必要量を算出する
            foreach (var waveModels in waveSpawners) {
                // Null entries are waves that had no spawn point with a spawn object.
                if (waveModels == null) {
                    continue;
                }

                foreach (var modelData in waveModels) {
                    //モデルプレハブが現在の最大として生成されているか
                    if (spawnModelCount.TryGetValue(modelData.Key, out var waveMax)) {
                        if (waveMax < modelData.Value) {
                            spawnModelCount[modelData.Key] = modelData.Value;
                        }
                    }
                    else {
                        spawnModelCount.Add(modelData.Key, modelData.Value);
                    }
                }
            }

            //プール生成
            foreach (var cache in spawnModelCount) {
                // The queued amount is the largest per-wave count for each type, not the total.
                // For example, wave 0 with A×3 and B×1 plus wave 1 with A×2 and B×4 queues A=3 and
                // B=4. AddCache adds these to any counts already pending.
                AddCache(cache.Key, cache.Value);
            }
        }

    }
}
