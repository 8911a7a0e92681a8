/*
 * Enemy spawn point that, once activated, spawns bursts of enemies on an interval for a limited
 * lifetime. It spawns within a rectangle and is capped by the total enemy count in the area.
 * Without triggers it activates when the enemy count drops below the border; with triggers it
 * activates when a Player enters any of them. Each interval finish spawns a burst and restarts the
 * interval while spawning is allowed. Stage success, the end of the lifetime, or success of the
 * configured mission stops it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UniRx;
using Zenject;
using Unity.VisualScripting;

namespace Gardador.SBW
{
    /// <summary>
    /// Represents a spawn point that can be enabled and disabled independently
    /// </summary>
    public class StandaloneEnemySpawnPoint : MonoBehaviour
    {
        [Header("同時生成数")]
        [SerializeField] private int numberOfSimultaneousGeneration = 1;

        [Header("エリア全体での敵の最大上限生成数")]
        [SerializeField] private int maximumNumberOfGeneration = 1;

        [Header("生成間隔(秒)")]
        [SerializeField] private float spawnInterval = 1f;

        [Header("活動時間（秒）")]
        [SerializeField] private float lifeTime = 90f;

        [Header("生成基準数[敵の数がこれを下回ったら生成開始]")]
        [SerializeField] private int spawnableEnemyCountBorder = 3;

        [Header("敵の指定")]
        [SerializeField] private EnemySpawnObject spawnObject;

        [Header("生成エリアサイズ(X軸)")]
        [SerializeField] private float spawnableAreaSizeX = 1f;

        [Header("生成エリアサイズ(Z軸)")]
        [SerializeField] private float spawnableAreaSizeZ = 1f;

        [Header("ミッションID指定（クリア時に生成を停止）")]
        [SerializeField] private string stopTriggerMissionID;

        [Header("停止時に生成した敵を全て消すか")]
        [SerializeField] private bool isKillSpawnedEnemyOnStopped;

        [SerializeField] private TriggerEventObserver[] triggers;

        [Inject] private IEnemySpawner enemySpawner;
        [Inject] private IEnemyList enemyList;
        [Inject] private IStageSuccessEvent stageSuccessEvent;
        [Inject] private IMissionEvent missionEvent;
        [Inject] private IMissionConditionGetter missionConditionGetter;

        private InternalTimer lifeTimeTimer;
        private InternalTimer spawnIntervalTimer;
        /// <summary>
        /// Never reset, so activation happens once; after Stop the activation subscriptions stay
        /// blocked.
        /// </summary>
        private bool isActivated;

        private bool HasTriggers => triggers.Length != 0;

        /// <summary>
        /// Requires both a running lifetime and the area count below the maximum.
        /// </summary>
        private bool IsSpawnable =>
            lifeTimeTimer.IsActive && enemyList.EnemyCount.Value < maximumNumberOfGeneration;

        /// <summary>
        /// Spawned enemies
        /// </summary>
        private List<EnemyBehaviour> spawnedEnemies = new List<EnemyBehaviour>();

        private void Awake()
        {
            // Created in Awake because Start subscribes to their OnFinished streams.
            lifeTimeTimer = new InternalTimer(this);
            spawnIntervalTimer = new InternalTimer(this);
        }

        private void Start()
        {
            // Activate if enemies are not enough
            enemyList.EnemyCount
                .DistinctUntilChanged()
                .TakeUntilDestroy(this)
                .Where(_ => !isActivated)
                .Where(_ => !HasTriggers)
                .Where(count => count < spawnableEnemyCountBorder)
                .Subscribe(_ => Activate());

            // Activate spawning by stepping in trigger
            Observable.Merge(triggers.Select(x => x.OnEnter))
                .Where(_ => !isActivated)
                .Where(x => x.gameObject.CompareTag("Player"))
                .Subscribe(_ => Activate());

            // Start spawn intervals if enemies are not enough
            enemyList.EnemyCount
                .DistinctUntilChanged()
                .TakeUntilDestroy(this)
                .Where(_ => isActivated)
                .Where(_ => lifeTimeTimer.IsActive)
                .Where(_ => !spawnIntervalTimer.IsActive)
                .Where(count => count < spawnableEnemyCountBorder)
                .Subscribe(_ =>
                {
                    // Restarts spawning that was paused when an interval finished while
                    // IsSpawnable was false.
                    spawnIntervalTimer.Start(spawnInterval);
                });

            // Spawn enemies by intervals
            spawnIntervalTimer
                .OnFinished
                .TakeUntilDestroy(this)
                .Where(_ => IsSpawnable)
                .Subscribe(_ =>
                {
                    Spawn();
                    // The interval is restarted only after a successful check; otherwise spawning
                    // waits for the count-drop subscription above.
                    spawnIntervalTimer.Start(spawnInterval);
                });

            // Stop spawning if stage success
            stageSuccessEvent
                .OnSuccessRecieved
                .TakeUntilDestroy(this)
                .Subscribe(_ => Stop());

            // Stop spawning by lifetime timer
            lifeTimeTimer
                .OnFinished
                .TakeUntilDestroy(this)
                .Subscribe(_ => Stop());

            // Deactivate if the mission is finished
            missionEvent.OnFinished
                .TakeUntilDestroy(this)
                .Where(_ => isActivated)
                .Where(_ => !string.IsNullOrEmpty(stopTriggerMissionID))
                .Where(missionData => missionData.ID == stopTriggerMissionID)
                .Subscribe(missionData =>
                {
                    var missionID = missionData.ID;
                    var condition = missionConditionGetter.GetCondition(missionID);
                    // Only a successful finish of that mission stops this point; a failed one
                    // leaves it running.
                    if (condition.IsSucceed.Value)
                    {
                        Stop();
                    }
                });

           
            // Tops up the pool: with a maximum of 5, fewer than 10 pooled instances adds 5 more.
            if (enemySpawner.GetPoolCache(spawnObject) < maximumNumberOfGeneration * 2)
            {
                enemySpawner.AddPoolCache(spawnObject, maximumNumberOfGeneration);
            }
        }

        /// <summary>
        /// Activate the spawn point
        /// </summary>
        private void Activate()
        {
            isActivated = true;
            
            // The lifetime runs from activation, not from scene start.
            lifeTimeTimer.Start(lifeTime);
            spawnIntervalTimer.Start(spawnInterval);
        }

        /// <summary>
        /// Stop the spawn point
        /// </summary>
        private void Stop()
        {
            lifeTimeTimer.Stop();
            spawnIntervalTimer.Stop();

            // Kills only enemies recorded since the last clear; the list is emptied either way, so
            // a later Stop cannot kill earlier ones.
            if (isKillSpawnedEnemyOnStopped)
            {
                // NotNull skips null entries.
                foreach (var enemy in spawnedEnemies.NotNull())
                {
                    enemy.Dead.DieImmediately();
                }
            }

            spawnedEnemies.Clear();
        }

        /// <summary>
        /// Spawn enemies
        /// </summary>
        private void Spawn()
        {
            for (int i = 0; i < numberOfSimultaneousGeneration; i++)
            {
                // Checked before each enemy in the burst, so a burst ends as soon as the area
                // count reaches the maximum.
                if (maximumNumberOfGeneration <= enemyList.EnemyCount.Value)
                {
                    break;
                }

                EnemySpawnParam param = new EnemySpawnParam()
                {
                    SpawnObject = spawnObject,
                    Position = GetRandomSpawnPoint(),
                    Rotation = transform.rotation,
                    IsLeader = false,
                    IsPlaySpawnEffect = true,
                    IsAddEnemyList = true,
                    IsFitGround = false
                };

                var enemy = enemySpawner.Spawn(param);
                enemy.StartFitGround();
                spawnedEnemies.Add(enemy);
            }
        }

        private Vector3 GetRandomSpawnPoint()
        {
            Vector3 point = transform.position;
            
            var x = Random.Range(-spawnableAreaSizeX / 2, spawnableAreaSizeX / 2);
            var z = Random.Range(-spawnableAreaSizeZ / 2, spawnableAreaSizeZ / 2);
            point += new Vector3(x, 0, z);
            return point;
        }

        private void OnDestroy()
        {
            // Clears the list without killing anything, so spawned enemies outlive this point.
            spawnedEnemies.Clear();
        }

        private void OnDrawGizmos()
        {
            // Draws the spawn rectangle in the editor around this transform.
            Gizmos.DrawWireCube(transform.position, new Vector3(spawnableAreaSizeX, 0.01f, spawnableAreaSizeZ));
        }
    }
}
