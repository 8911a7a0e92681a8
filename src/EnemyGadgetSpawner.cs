/*
 * Per-enemy service that instantiates gadgets and gives each one the enemy's object, status
 * observer and transform finder. It also passes itself as the gadget's spawner and pool, so
 * gadgets can spawn further gadgets wired the same way. InitializeEnemy must run before spawning:
 * it sets the spawn root and the enemy object, links the pool to this spawner and pre-fills the
 * pools. Dispose disposes the pool.
 */
using System;
using Zenject;
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// 敵ガジェットのスポナー
    /// </summary>
    public class EnemyGadgetSpawner : IEnemyGadgetSpawner, IEnemyInitializable, IEnemyGadgetPool, IDisposable
    {
        [Inject]
        private IEnemyPrefabInstantiator prefabInstantiator;

        [Inject]
        private IEnemyStatusObserver eventObserver;

        [Inject]
        private IEnemyTransformFinder transformFinder;

        [Inject]
        private IEnemyGadgetPreSpawnList gadgetPreSpawnList;

        private Transform spawnRoot;
        private GameObject enemyObject;

        void IEnemyInitializable.InitializeEnemy(GameObject enemyObject)
        {
            // The enemy's parent becomes the default parent, so gadgets spawned without a parent
            // are siblings of the enemy and do not follow its transform.
            this.spawnRoot = enemyObject.transform.parent;
            this.enemyObject = enemyObject;

            // The pool is linked before pre-spawning, because each pre-spawned instance is created
            // through this spawner.
            gadgetPool.Initialize(this);

            // 初回プール生成
            foreach (EnemyGadgetPreSpawn preSpawn in gadgetPreSpawnList.PreSpawnGadgets)
            {
                gadgetPool.AddPreSpawn(preSpawn);
            }
        }

        public EnemyGadget SpawnGadget(EnemyGadget prefab, Vector3 position, Quaternion rotation, Transform parent)
        {
            EnemyGadget instance = prefabInstantiator.InstantiatePrefabForComponent<EnemyGadget>(
                prefab,
                position,
                rotation,
                parent != null ? parent : spawnRoot);

            // This spawner is passed twice, once as the gadget's spawner and once as its pool.
            instance.SpawnGadgetInitialize(
                this.enemyObject,
                this,
                this.eventObserver,
                this.transformFinder,
                this);

            return instance;
        }

        public EnemyGadget SpawnGadgetFromPool(EnemyGadgetSpawnObject spawnObject, Vector3 position, Quaternion rotation)
        {
            return  gadgetPool.SpawnFromPool(spawnObject, position, rotation);
        }

        public int CountActive(EnemyGadgetSpawnObject spawnObject)
        {
            return gadgetPool.CountActive(spawnObject);
        }

        /// <summary>
        /// One pool per spawner, created with it, so pooled gadgets are not shared between enemies.
        /// </summary>
        private EnemyGadgetPool gadgetPool = new EnemyGadgetPool();

        public void Dispose()
        {
            gadgetPool.Dispose();
        }
    }
}
