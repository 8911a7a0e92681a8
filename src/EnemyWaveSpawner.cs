/*
 * Spawns the enemies of a wave from the EnemySpawnPoint children when a mission that spawns
 * enemies starts. Each matching point runs its own asynchronous spawn: outside boss areas a notice
 * effect plays first and leaders get a pooled leader icon. Every spawned enemy is published
 * together with its wave number. The icon pool is filled up front with as many icons as the
 * largest number of leaders in any one wave.
 */
using System;
using System.Linq;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.Pool;
using UniRx;
using Zenject;

namespace Gardador.SBW
{
    public static class EnemyWaveSpawnerExtension
    {
        /// <summary>
        /// Returns the highest wave number among the spawn points, or 0 when there are none or all
        /// are below 1.
        /// </summary>
        public static int GetLastWave(this IEnemyWaveSpawner spawner)
        {
            int max = 0;

            foreach (var enemySpawnPoint in spawner.SpawnPoints)
            {
                if (max < enemySpawnPoint.Wave)
                    max = enemySpawnPoint.Wave;

            }

            return max;
        }
    }

    public class EnemyWaveSpawner : MonoBehaviour, IEnemyWaveSpawner
    {
        [SerializeField]
        private EnemyLeaderIcon leaderIconPrefab;

        class LeaderIconPool : IDisposable
        {
            private Transform parentTransform;
            private ObjectPool<EnemyLeaderIcon> pool;
            private EnemyLeaderIcon leaderIconPrefab;

            public void Initialize(EnemyLeaderIcon leaderIconPrefab, Transform transform, int maxLeaderCount)
            {
                this.leaderIconPrefab = leaderIconPrefab;
                this.parentTransform = transform;
                // Getting an icon does nothing extra, releasing deactivates it, and icons the pool
                // discards or disposes are destroyed.
                pool = new ObjectPool<EnemyLeaderIcon>(() => Create(),
                    icon => { return; }, icon => icon.gameObject.SetActive(false), icon => UnityEngine.Object.Destroy(icon.gameObject));

                //とりあえずGetしたものを一旦Releaseしておくことで、要素を確保しておく
                var spawn = new System.Collections.Generic.List<EnemyLeaderIcon>();
                // For maxLeaderCount 3, three inactive icons are created under the parent and left
                // idle, so up to three icons in use at once need no new instantiation.
                for (int i = 0; i < maxLeaderCount; i++)
                {
                    spawn.Add(pool.Get());
                }
                foreach (var icon in spawn)
                {
                    pool.Release(icon);
                }
                spawn.Clear();
            }

            public EnemyLeaderIcon Spawn(EnemyBehaviour enemyBehaviour)
            {
                var icon = pool.Get();
                // Released icons are inactive and the get action does nothing, so Spawn activates
                // the icon itself.
                icon.gameObject.SetActive(true);
                icon.AssignTargetEnemy(enemyBehaviour);
                return icon;
            }

            public EnemyLeaderIcon Create()
            {
                var icon = Instantiate(leaderIconPrefab, parentTransform);
                icon.gameObject.SetActive(false);

                // Each icon gets a callback that returns it to this pool, so the icon decides when
                // it is released.
                icon.AssignPool(() =>
                {
                    pool.Release(icon);
                });

                return icon;
            }

            /// <summary>
            /// A second call finds the pool null and only clears the fields; disposing the pool
            /// destroys the idle icons it holds.
            /// </summary>
            public void Dispose()
            {
                if (pool != null)
                {
                    pool.Dispose();
                    pool = null;
                }
                leaderIconPrefab = null;
                parentTransform = null;
            }
        }

        [Inject] IEnemySpawner spawner;
        [Inject] IEnemyList enemyList;
        [Inject] IGameState gameState;
        [Inject] ICurrentArea currentArea;
        [Inject] ICurrentAreaObject currentAreaObj;
        [Inject] IMissionEvent missionEvent;
        [Inject] IAreaSequenceEvent areaSequenceEvent;
        Subject<(EnemyBehaviour, int wave)> onSpawnEnemy = new();

        EnemySpawnPoint[] spawnPoints;
        LeaderIconPool leaderIconPool = new();

        public int GetLeaderCount(int wave)
        {
            return spawnPoints.Where(x => x.Wave == wave).Where(x => x.IsLeader).Count();
        }

        public int GetMaxLeaderCount()
        {
            // One slot per wave from 0 to the last wave, so wave numbers must not be negative;
            // leaders in waves 0, 1 and 1 give slots [1, 2] and a result of 2.
            int[] leaders = new int[this.GetLastWave() + 1];
            foreach (var point in spawnPoints)
            {
                if (point.IsLeader)
                {
                    leaders[point.Wave]++;
                }
            }

            return leaders.Max();
        }

        public EnemySpawnPoint[] SpawnPoints { get { return spawnPoints; } }

        public IObservable<(EnemyBehaviour enemy, int wave)> OnSpawnEnemy()
        {
            return onSpawnEnemy;
        }

        void Awake()
        {
            // GetComponentsInChildren also includes a point on this object itself and skips
            // inactive ones.
            spawnPoints = this.gameObject.GetComponentsInChildren<EnemySpawnPoint>();
        }


        void Start()
        {
            leaderIconPool.Initialize(leaderIconPrefab, this.transform, GetMaxLeaderCount());


            missionEvent.OnStarted
                .TakeUntilDestroy(this)
                .Where(mission => mission.IsSpawnEnemy)
                .Select(mission => mission.EnemySpawnWave)
                .Subscribe(wave => SpawnWave(wave));
        }

        void SpawnWave(int wave)
        {
            int enemyNumber = 0;

            foreach (var point in spawnPoints)
            {
                if (point.Wave == wave)
                {
                    // Each spawn runs unawaited, so all points of the wave start together and each
                    // waits for its own notice effect.
                    SpawnEnemy(point, wave).Forget();
                    enemyNumber++;
                }
            }
        }

        async UniTaskVoid SpawnEnemy(EnemySpawnPoint point, int wave)
        {
            if (point.SpawnObject == null)
            {
                return;
            }

            var isBossArea = currentAreaObj.Current.IsBossArea;

            var isNotBossArea = !isBossArea;

            var isLeader = point.IsLeader;

            var spawnParam = new EnemySpawnParam
            {
                SpawnObject = point.SpawnObject,
                Position = point.Position,
                Rotation = point.Rotation,
                IsLeader = isLeader,
                IsPlaySpawnEffect = isNotBossArea,//ボスエリアじゃないなら表示する
                IsAddEnemyList = true,
                IsFitGround = true
            };

            //生成エフェクトを表示
            if (isNotBossArea)
            {
                // The token is tied to this spawner's lifetime, so destroying the spawner during
                // the notice wait cancels it and no enemy is spawned.
                var token = this.GetCancellationTokenOnDestroy();
                await spawner.SpawnNoticeEffect(spawnParam.Position, spawnParam.Rotation, token);
                if (token.IsCancellationRequested)
                {
                    return;
                }
            }

            //敵を生成
            var enemyBehaviour = spawner.Spawn(spawnParam);

            if (isLeader && isNotBossArea)
            {
                // Leader icons are attached only outside boss areas, the same rule as the spawn
                // effect.
                leaderIconPool.Spawn(enemyBehaviour);
            }

            onSpawnEnemy.OnNext((enemyBehaviour, wave));
        }

        /// <summary>
        /// Disposes the icon pool and the spawn subject and drops the injected references.
        /// </summary>
        private void OnDestroy()
        {
            spawnPoints = null;
            leaderIconPool.Dispose();
            leaderIconPool = null;
            spawner = null;
            enemyList = null;
            gameState = null;
            currentArea = null;
            currentAreaObj = null;
            missionEvent = null;
            onSpawnEnemy.Dispose();
        }
    }
}
