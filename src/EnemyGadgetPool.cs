/*
 * Keeps one Unity ObjectPool of gadgets per EnemyGadgetSpawnObject asset. Each pool is created on
 * first use and builds instances through the spawner given to Initialize, so Initialize must come
 * before any spawn or pre-spawn. SpawnFromPool ties each gadget to its pool so that the gadget's
 * DeSpawn releases it back. AddPreSpawn fills a pool in advance. Dispose tears all pools down.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Pool;

namespace Gardador.SBW
{
    /// <summary>
    /// 敵ガジェットのプール
    /// </summary>
    public class EnemyGadgetPool : IDisposable
    {
        private IEnemyGadgetSpawner gadgetSpawner;
        /// <summary>
        /// Keyed by the spawn-object asset, not the prefab, so two assets naming the same prefab
        /// get separate pools.
        /// </summary>
        private Dictionary<EnemyGadgetSpawnObject, ObjectPool<EnemyGadget>> poolDictionary = new Dictionary<EnemyGadgetSpawnObject, ObjectPool<EnemyGadget>>();

        public void Dispose()
        {
            foreach (KeyValuePair<EnemyGadgetSpawnObject, ObjectPool<EnemyGadget>> pair in poolDictionary)
            {
                pair.Value.Dispose();
            }

            poolDictionary.Clear();
            // The pool's release action only deactivates a gadget, while SpawnFromPool both
            // activates and positions it.
            poolDictionary = null;
            gadgetSpawner = null;
        }

        public void Initialize(IEnemyGadgetSpawner gadgetSpawner)
        {
            this.gadgetSpawner = gadgetSpawner;
        }

        public EnemyGadget SpawnFromPool(EnemyGadgetSpawnObject spawnObject, UnityEngine.Vector3 position, Quaternion rotation)
        {
            // A null spawn object yields null rather than creating a pool.
            if (spawnObject == null)
            {
                return null;
            }

            ObjectPool<EnemyGadget> pool = FindOrCreatePool(spawnObject);

            EnemyGadget gadget = pool.Get();
            // The pool is assigned on every Get, because pre-spawned instances have none until
            // their first spawn.
            gadget.AssignObjectPool(pool);
            gadget.OnSpawnFromPool(position, rotation);

            return gadget;
        }

        /// <summary>
        /// Count must not be negative, since it is used as a list capacity.
        /// </summary>
        public void AddPreSpawn(EnemyGadgetPreSpawn preSpawn)
        {
            if (preSpawn.Gadget == null)
            {
                return;
            }

            ObjectPool<EnemyGadget> objectPool = FindOrCreatePool(preSpawn.Gadget);

            // All items are taken out before any is released, so the pool has to create new
            // instances. For example, a count of 3 on an empty pool gives three inactive gadgets
            // in the pool. Releasing each one right after taking it would reuse a single gadget.
            List<EnemyGadget> gadgetList = new List<EnemyGadget>(preSpawn.Count);

            for (int i = 0; i < preSpawn.Count; ++i)
            {
                gadgetList.Add(objectPool.Get());
            }

            foreach (EnemyGadget enemyGadget in gadgetList)
            {
                objectPool.Release(enemyGadget);
            }
        }

        private ObjectPool<EnemyGadget> FindOrCreatePool(EnemyGadgetSpawnObject spawnObject)
        {
            ObjectPool<EnemyGadget> pool = null;

            if (!poolDictionary.TryGetValue(spawnObject, out pool))
            {
                // プールを作る
                pool = CreatePool(spawnObject, 0);
                poolDictionary.Add(spawnObject, pool);
            }

            return pool;
        }

        private ObjectPool<EnemyGadget> CreatePool(EnemyGadgetSpawnObject spawnObject, int capacity)
        {
            // Arguments after the actions are the collection check, the initial capacity and a
            // maximum of 200 kept inactive items. Releases beyond that maximum go to the destroy
            // action.
            return new ObjectPool<EnemyGadget>(
                createFunc: () => InstantiateEnemyGadget(spawnObject),
                actionOnGet: (gadget) => { },
                actionOnRelease: (gadget) => gadget.gameObject.SetActive(false),
                actionOnDestroy: (gadget) => DestroyEnemyGadget(gadget),
                true,
                capacity,
                200);
        }

        private EnemyGadget InstantiateEnemyGadget(EnemyGadgetSpawnObject spawnObject)
        {
            // The spawner's SpawnGadget also runs SpawnGadgetInitialize. The far-off position
            // keeps the new instance out of view until it is deactivated on the next line.
            EnemyGadget enemyGadget = this.gadgetSpawner.SpawnGadget(spawnObject.EnemyGadgetPrefab, new Vector3(0f, 100000f, 0f), Quaternion.identity, parent: null);
            enemyGadget.gameObject.SetActive(false);

            return enemyGadget;
        }

        private void DestroyEnemyGadget(EnemyGadget enemyGadget)
        {
            if (enemyGadget == null)
            {
                return;
            }

            // Clearing the pool first means a DeSpawn in the same frame, before Unity's deferred
            // Destroy completes, takes the destroy path instead of releasing into a pool that
            // discarded it.
            enemyGadget.AssignObjectPool(null);
            UnityEngine.Object.Destroy(enemyGadget.gameObject);
        }

        /// <summary>
        /// アクティブになっているオブジェクトの数
        /// </summary>
        /// <param name="spawnObject"></param>
        /// <returns></returns>
        public int CountActive(EnemyGadgetSpawnObject spawnObject)
        {
            // A spawn object that never had a pool counts as 0.
            ObjectPool<EnemyGadget> objectPool = null;
            if (poolDictionary.TryGetValue(spawnObject, out objectPool))
            {
                return objectPool.CountActive;
            }

            return 0;
        }
    }
}
