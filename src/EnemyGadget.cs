/*
 * MonoBehaviour for an object spawned by an enemy. It receives the enemy's services once in
 * SpawnGadgetInitialize and forwards status lookup, transform lookup, spawning and pool calls to
 * them. Each forward returns null or 0 until those services are set. A pooled gadget cycles
 * through OnSpawnFromPool and DeSpawn, which returns it to its assigned pool. A gadget with no
 * pool is destroyed instead. Finishing the area despawns any gadget that is still live.
 */
using Arbor;
using Arbor.BehaviourTree;
using UniRx;
using Zenject;
using UnityEngine;
using UnityEngine.Pool;
using System;
using System.Collections.Generic;

namespace Gardador.SBW
{
    /// <summary>
    /// 敵 オブジェクトなど
    /// </summary>
    public class EnemyGadget : MonoBehaviour, IEnemyStatusObservable, IEnemyTransformFinder, IEnemyGadgetSpawner, IEnemyGadget, IEnemyGadgetPool
    {
        /// <summary>
        /// Optional parts; each is null-checked before use, so a gadget without a tree, motor,
        /// reset container or occupier still spawns and despawns.
        /// </summary>
        [SerializeField]
        private BehaviourTree behaviourTree;

        [SerializeField]
        private BallisticMotor ballisticMotor;

        [SerializeField]
        private ParameterContainer resetParameterContainer;

        [SerializeField]
        private EnemyStageObjectOccupier stageObjectOccupier;

        /// <summary>
        /// Components that set themselves up per gadget; each is called after the enemy's services
        /// are stored.
        /// </summary>
        [Inject]
        private IEnemyGadgetInitializable[] gadgetInitializables;

        [Inject]
        private IAreaSequenceEvent areaSequenceEvent;

        private IEnemyStatusObserver statusObserver;
        private IEnemyGadgetSpawner gadgetSpawner;

        private IEnemyTransformFinder transformFinder;

        private IEnemyGadgetPool enemyGadgetPool;

        private GameObject enemyObject;

        /// <summary>
        /// Set on every pool Get; when null, DeSpawn destroys the object instead of releasing it.
        /// </summary>
        private ObjectPool<EnemyGadget> assignedPool;
        /// <summary>
        /// Guards against a second despawn; releasing an item already in the pool would trip the
        /// pool's collection check.
        /// </summary>
        private bool deSpawned;

        /// <summary>
        /// このスクリプトからの初期化処理
        /// </summary>
        public void SpawnGadgetInitialize(
            GameObject enemyObject,
            IEnemyGadgetSpawner gadgetSpawner,
            IEnemyStatusObserver statusObserver,
            IEnemyTransformFinder transformFinder,
            IEnemyGadgetPool enemyGadgetPool)
        {
            // References are stored before the initializables run, so any initializer that calls
            // back into this gadget's forwarding members already sees the enemy's services.
            this.enemyObject = enemyObject;
            this.gadgetSpawner = gadgetSpawner;
            this.statusObserver = statusObserver;
            this.transformFinder = transformFinder;
            this.enemyGadgetPool = enemyGadgetPool;
    
            foreach (IEnemyGadgetInitializable initializable in gadgetInitializables)
            {
                initializable.InitializeGadget();
            }

            // Subscriptions are tied to this component and end only when it is destroyed. A pooled
            // gadget keeps them while inactive, so the flag check stops a gadget that was already
            // released from being despawned again.
            areaSequenceEvent.OnAreaFinished.Subscribe(_ =>
            {
                if (!deSpawned)
                {
                    DeSpawn();
                }
            }).AddTo(this);

            // Once the enemy's observer signals destruction, dropping the reference makes
            // IsObservedTargetDestroyed true and makes Find return null.
            statusObserver.OnDestroy().Subscribe(_ =>
            {
                this.statusObserver = null;
            }).AddTo(this);
        }

        IReadOnlyReactiveProperty<bool> IEnemyStatusObservable.Find(EnemyStatusId statusId)
        {
            return statusObserver == null ? null : statusObserver.FindOrCreate(statusId);
        }

        public EnemyGadget SpawnGadget(EnemyGadget prefab, Vector3 position, Quaternion rotation, Transform parent)
        {
            return gadgetSpawner == null ? null : gadgetSpawner.SpawnGadget(prefab, position, rotation, parent);
        }

        EnemyGadget IEnemyGadgetPool.SpawnGadgetFromPool(EnemyGadgetSpawnObject spawnObject, Vector3 position, Quaternion rotation)
        {
            return enemyGadgetPool == null ? null : enemyGadgetPool.SpawnGadgetFromPool(spawnObject, position, rotation);
        }

        int IEnemyGadgetPool.CountActive(EnemyGadgetSpawnObject spawnObject)
        {
            return enemyGadgetPool == null ? 0 : enemyGadgetPool.CountActive(spawnObject);
        }

        /// <summary>
        /// Also true before SpawnGadgetInitialize has run, since the observer is still null then.
        /// </summary>
        public bool IsObservedTargetDestroyed => statusObserver == null;

        IReadOnlyList<Transform> IEnemyTransformFinder.FindTransformList(EnemyTransformId id)
        {
            return transformFinder == null ? null : transformFinder.FindTransformList(id);
        }

        public GameObject EnemyObject => enemyObject;

        public void OnSpawnFromPool(Vector3 position, Quaternion rotation)
        {
            // Position is set while the object is still inactive, so the reused gadget appears at
            // its new spot rather than where it was released.
            transform.SetPositionAndRotation(position, rotation);
            // Clearing the flag lets the area-finish subscription and DeSpawn act on this reuse.
            deSpawned = false;

            // 表示
            gameObject.SetActive(true);

            if (behaviourTree != null)
            {
                // パラメーターリセット
                if (resetParameterContainer != null)
                {
                    // Overwrites the tree's parameters with the reset values, so each reuse starts
                    // from the same state instead of what the last run left behind.
                    behaviourTree.parameterContainer.OverwriteParameter(resetParameterContainer);
                }

                // BTスタート
                behaviourTree.Play();
            }
        }

        public void AssignObjectPool(ObjectPool<EnemyGadget> pool)
        {
            assignedPool = pool;
        }

        public bool IsLived => !deSpawned;

        /// <summary>
        /// The flag is set first, so IsLived reads false even during the steps that follow.
        /// </summary>
        public void DeSpawn()
        {
            deSpawned = true;
            
            if (stageObjectOccupier != null)
            {
                stageObjectOccupier.ClearOccupy();
            }

            if (assignedPool != null)
            {
                // プールから作られてたらプールへ返す
                if (behaviourTree != null)
                {
                    // Tree and motor are stopped before Release, which deactivates the object
                    // through the pool's release action.
                    behaviourTree.Stop();
                }

                if (ballisticMotor != null)
                {
                    ballisticMotor.Stop();
                }

                assignedPool.Release(this);
            }
            else
            {
                // プールから作られていない場合は通常消滅
                UnityEngine.Object.Destroy(this.gameObject);
            }
        }
    }
}
