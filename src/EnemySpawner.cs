/*
 * Spawns pooled enemies from a parameter struct and ties their deaths to the shared enemy list and
 * leader count. The pool is built from the current area's wave spawner when an area starts, and
 * the list, count, pool and child objects are cleared when the area finishes. On a success state
 * outside boss areas, all listed enemies are killed at once. Callers may run SpawnNoticeEffect
 * before Spawn to show a warning effect first.
 */
using System;
using System.Linq;
using System.Threading;
using Cysharp.Threading.Tasks;
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.Pool;
using UniRx;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    /// Options for one Spawn call; a null SpawnObject makes Spawn return null without doing
    /// anything.
    /// </summary>
    public struct EnemySpawnParam
    {
        //生成するエネミーの情報
        public EnemySpawnObject SpawnObject { get; set; }
        public Vector3 Position { get; set; }
        public Quaternion Rotation { get; set; }
        //リーダーか
        public bool IsLeader { get; set; }
        //生成エフェクトを再生するか
        public bool IsPlaySpawnEffect { get; set; }
        //生成したエネミーをリストに追加するか
        public bool IsAddEnemyList { get; set; }
        //生成したエネミーどう地面に合わせるか
        public bool IsFitGround { get; set; }
    }

    /// <summary>
    /// A serialized pairing of an enemy spawn object with a count.
    /// </summary>
    [Serializable]
    public class EnemyPoolCache
    {
        [SerializeField]
        private EnemySpawnObject spawnObject;
        [SerializeField]
        private int count;

        public EnemySpawnObject SpawnObject
        {
            get { return spawnObject; }
        }

        public int Count
        {
            get { return count; }
        }
    }

    public class EnemySpawner : MonoBehaviour, IEnemySpawner, IAreaObjectPreloader
    {
        [SerializeField, SoundGroup]
        private string SpawnSE = "";
        [SerializeField] private GameObject noticeEffectPrefab;
        [SerializeField] private ParticlePlayerSpawnObject spawnEffect;

        [Inject] IAreaSequenceEvent areaSequenceEvent;
        [Inject] IEnemyListSetter enemyList;
        [Inject] ILeaderEnemyCountSetter leaderEnemyCounter;
        [Inject] IGameState gameState;
        [Inject] ICurrentAreaObject currentAreaObj;
        [Inject] DiContainer container;
        [Inject] IInGameParticlePool particlePool;
        [Inject] IAreaObjectPreloaderRepository preloadRepository;

        /// <summary>
        /// Enemy instance pool; Initialize in Start gives it this spawner's transform.
        /// </summary>
        EnemyObjectPool enemyObjectPool = new();
        Subject<Unit> onPreCreatePoolCache = new();

        public EnemyBehaviour Spawn(in EnemySpawnParam param)
        {
            if (param.SpawnObject == null)
            {
                return null;
            }

            var spawnObject = param.SpawnObject;

            var position = param.Position;
            var rotation = param.Rotation;
            var enemy = enemyObjectPool.Spawn(spawnObject, position, rotation);

            if (param.IsFitGround)
            {
                enemy.StartFitGround();
            }

            //MasterAudioで再生
            if (param.IsPlaySpawnEffect)
            {
                // Sound and particles use the enemy's transform after the pool has placed it
                // rather than param.Position.
                var fixedPosition = enemy.transform.position;
                MasterAudio.PlaySound3DAtVector3AndForget(SpawnSE, fixedPosition);
                particlePool.Spawn(spawnEffect, fixedPosition, rotation);
            }

            //リーダーならカウントして、消えるとき減らす
            if (param.IsLeader)
            {
                leaderEnemyCounter.IncrementLeftLeaderCount();
                // Only the first death notice is taken, so each leader lowers the count once; the
                // subscription ends when the spawner is destroyed.
                enemy.Dead.OnDeadOnceLifeTime()
                    .First()
                    .TakeUntilDestroy(this)//スポナーが破棄されたら、subscribeも解除する
                    .Subscribe(_ => leaderEnemyCounter.DecrementLeftLeaderCount());//リーダー数を減らす
            }

            //エネミーを追加/削除する機能
            if (param.IsAddEnemyList)
            {
                // The first death of this enemy removes it again from the list.
                enemyList.Add(enemy);
                enemy.Dead.OnDeadOnceLifeTime()
                    .First()
                    .TakeUntilDestroy(this)//スポナーが破棄されたら、subscribeも解除する
                    .Subscribe(_ => enemyList.Remove(enemy));
            }

            return enemy;
        }

        //敵生成エフェクトの生成＆削除
        public async UniTask SpawnNoticeEffect(Vector3 position, Quaternion rotation, CancellationToken token)
        {
            float noticeEffectTime = 1.0f;

            var noticeEffect = Instantiate(noticeEffectPrefab, position, rotation);
            // Waits one second of scaled time at Update timing and ends early if the token is
            // cancelled.
            await UniTask.Delay(TimeSpan.FromSeconds(noticeEffectTime), false, PlayerLoopTiming.Update, token);
            Destroy(noticeEffect);
        }

        public void AddPoolCache(EnemySpawnObject spawnObject, int count)
        {
            enemyObjectPool.AddCache(spawnObject, count);
        }

        public int GetPoolCache(EnemySpawnObject spawnObject)
        {
            return enemyObjectPool.GetCache(spawnObject);
        }

        public void CreatePoolCache()
        {
            enemyObjectPool.CreatePoolCache();
        }

        /// <summary>
        /// Registers as a preloader so loading can wait on IsLoadComplete, then wires the area and
        /// game state events, and initializes the pool last.
        /// </summary>
        void Start()
        {
            preloadRepository.Add(this);

            //エリアが始まったらスポナープールを作る
            areaSequenceEvent.OnAreaStarted
                .TakeUntilDestroy(this)
                .Subscribe(_ =>
                {
                    // Cache counts come from the wave spawner of the area that just started, and
                    // the instances are then created in the pool.
                    enemyObjectPool.CreateEnemyCacheFromWaveSpawner(currentAreaObj.Current.EnemyWaveSpawner);
                    enemyObjectPool.CreatePoolCache();
                });

            //エリアが終わったら敵データを削除する
            areaSequenceEvent.OnAreaFinished
                .TakeUntilDestroy(this)
                .Subscribe(_ =>
                {
                    enemyList.Clear(); // 敵リストをクリアする
                    leaderEnemyCounter.Reset(); // リーダー数をクリアする
                    enemyObjectPool.Clear(); // キャッシュを削除する
                    // Destroys every child of this transform, which is the parent handed to the
                    // pool in Start.
                    base.gameObject.transform.DestroyAllChildren(); // 生成したオブジェクトを削除
                });

            //クリアした敵を爆破する
            gameState.Current
                .TakeUntilDestroy(this)
                .DistinctUntilChanged() //値に変更があった時に流す
                .Where(state => state == GameState.Success)//クリアしたら
                .Where(_ => !currentAreaObj.Current.IsBossArea)//ボスエリアじゃないなら
                .Subscribe(_ =>
                {
                    //敵リストをクリアして
                    foreach (var enemy in enemyList.List.ToArray())
                    {
                        // The loop walks a copy of the list, so enemies leaving it as they die do
                        // not disturb the loop; the list is cleared afterwards anyway.
                        enemy.Dead.DieImmediately();
                    }
                    enemyList.Clear();

                    //リーダー数カウントをうごかんように止める
                    leaderEnemyCounter.Reset();
                });

            enemyObjectPool.Initialize(this.transform, container);
        }

        bool IAreaObjectPreloader.IsLoadComplete()
        {
            return enemyObjectPool.IsLoadComplete();
        }

        /// <summary>
        /// Disposes the pool and drops the injected references.
        /// </summary>
        private void OnDestroy()
        {
            container = null;
            enemyObjectPool.Dispose();
            enemyObjectPool = null;
            areaSequenceEvent = null;
            enemyList = null;
            leaderEnemyCounter = null;
            gameState = null;
            currentAreaObj = null;
        }
    }
}
