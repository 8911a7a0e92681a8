/*
 * Spawns extra enemies on behalf of an owner enemy and tracks which of them are still counted.
 * Summon spawns, records and watches each one. A watched enemy drops out of the list when its
 * lifetime ends, and a replaced enemy is swapped for its successor. When the owner dies, the
 * tracked enemies are killed instantly and the list is emptied. EnemySummonerExtension builds
 * capacity checks and a nearest-enemy search on the read-only members.
 */
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using Zenject;
namespace Gardador.SBW
{
    /// <summary>
    /// 召喚クラス
    /// </summary>
    public class EnemySummoner : MonoBehaviour, IEnemySummoner
    {
        /// <summary>
        /// Also sizes the tracking list; Summon itself does not check this limit, only the
        /// extension helpers do.
        /// </summary>
        [SerializeField]
        private int maxEnemy = 4;
        [SerializeField]
        private List<EnemyPoolCache> cacheList;

        [Inject]
        private IEnemyDeadState deadState;
        [Inject]
        private IEnemySpawner enemySpawner;

        public int MaxEnemy => maxEnemy;

        private int summonCount = 0;
        
        /// <summary>
        /// Created in Start, so SummonEnemies and LiveEnemiesCount rely on Start having run.
        /// </summary>
        private List<EnemyBehaviour> summonEnemies = null;
        public System.Collections.Generic.IReadOnlyList<EnemyBehaviour> SummonEnemies => this.summonEnemies.AsReadOnly();
        public int LiveEnemiesCount => this.summonEnemies.Count;

        private Subject<EnemyBehaviour> onSummonEnemy = new Subject<EnemyBehaviour>();
        
        /// <summary>
        /// Set when the owner dies and not reset in this class; after that, lifetime-end callbacks
        /// stop removing entries.
        /// </summary>
        private bool dieImmediatelySummonEnemies = false;

        private EnemyBehaviour selfEnemyBehaviour;

        public EnemyBehaviour Summon(EnemySpawnObject spawnObject, Vector3 position, Quaternion rotation)
        {
            EnemySpawnParam param = new EnemySpawnParam()
            {
                SpawnObject = spawnObject,
                Position = position,
                Rotation = rotation,
                IsLeader = false,
                IsPlaySpawnEffect = false,
                IsAddEnemyList = false,
                IsFitGround = false,
            };

            // Spawned without a spawn effect or ground fit, and without an entry in the general
            // enemy list.
            EnemyBehaviour enemy = enemySpawner.Spawn(param);
            summonEnemies.Add(enemy);

            ++this.summonCount;

            // Watching starts before the summon notification, so listeners already see a tracked
            // enemy.
            this.ApplyObserver(enemy);

            enemy.SetSummonFrom(this.selfEnemyBehaviour);

            // 召喚したことを通知する（初見殺しを防止するなどのために使用）
            this.onSummonEnemy.OnNext(enemy);

            return enemy;
        }

        public System.IObservable<EnemyBehaviour> OnSummonEnemy()
        {
            return this.onSummonEnemy;
        }

        private void Start()
        {
            this.selfEnemyBehaviour = GetComponent<EnemyBehaviour>();

            summonEnemies = new List<EnemyBehaviour>(maxEnemy);
            summonCount = 0;

            // Pool caches are registered in Start and then built once.
            foreach (var cache in this.cacheList)
            {
                enemySpawner.AddPoolCache(cache.SpawnObject, cache.Count);
            }
            enemySpawner.CreatePoolCache();

            deadState.OnDeadAlways()
                .TakeUntilDestroy(this)
                .Subscribe(_ =>
                {
                    DieImmediatelySummonEnemies(); // 即死処理
                });
        }
        
        private void DieImmediatelySummonEnemies()
        {
            if (summonEnemies == null)
            {
                return;
            }

            // Set before the loop so that lifetime-end callbacks raised while it runs return early
            // instead of removing from the list being enumerated.
            this.dieImmediatelySummonEnemies = true;

            foreach(var enemy in this.summonEnemies)
            {
                if (enemy == null)
                {
                    continue;
                }
                enemy.Dead.DieImmediately();
            }

            summonEnemies.Clear();

            summonCount = 0;
        }

        private void OnDestroy()
        {
            if(this.summonEnemies == null)
            {
                return;
            }

            this.summonEnemies.Clear();
        }

        /// <summary>
        /// The old enemy is removed, and its successor is added and watched; if the old one's own
        /// lifetime-end callback fires later, Remove finds nothing and changes nothing.
        /// </summary>
        private void ReplaceEnemy(IEnemyReplaceResult replaceResult)
        {
            // 置き換えに成功しているので、リストを差し替える処理だけ
            this.summonEnemies.Remove(replaceResult.OldEnemy);
            this.summonEnemies.Add(replaceResult.NewEnemy);

            ApplyObserver(replaceResult.NewEnemy);
        }

        private void ApplyObserver(EnemyBehaviour enemy)
        {
            // もし置き換えできる機能を持っていたら購読する
            if (enemy.TryGetComponent(out IEnemyReplaceObservable replacerObserver))
            {
                // AddTo ties these subscriptions to the summoner, not to the summoned enemy.
                replacerObserver.OnReplaced()
                    .Subscribe(result =>
                    {
                        // エネミー置き換えを受けたら、自分の処理をする
                        ReplaceEnemy(result);
                    })
                    .AddTo(this);
            }

            // 寿命が切れたら削除する
            enemy.Dead.OnDeadOnceLifeTime()
                .Subscribe(deadState =>
                {
                    if (this.dieImmediatelySummonEnemies)
                    {
                        // 即死していたら、Summonが即死しているので、何もしない
                        return;
                    }
                    this.summonEnemies.Remove(enemy);
                })
                .AddTo(this);
        }
    }
    /// <summary>
    /// EnemySummonerだと、召喚可能数など、安全で使用できないものが
    /// つい使ってしまうため
    /// </summary>
    public static class EnemySummonerExtension
    {
        public static bool IsSummonable(this IEnemySummoner enemySummoner)
        {
            // Strict comparison: with MaxEnemy 4 and 4 live, summoning is refused.
            return enemySummoner.LiveEnemiesCount < enemySummoner.MaxEnemy;
        }

        public static int SummonableEnemiesCount(this IEnemySummoner enemySummoner)
        {
            // Clamped at zero, since the live count can exceed MaxEnemy when Summon is called
            // without checking.
            return Mathf.Max(0, enemySummoner.MaxEnemy - enemySummoner.LiveEnemiesCount);
        }

        /// <summary>
        /// 召喚したエネミーから一番近いエネミーを返す
        /// </summary>
        public static EnemyBehaviour FindNearest(this IEnemySummoner enemySummoner, Vector3 currentPosition)
        {
            // Compares squared distances and skips dead and frozen enemies; returns null when none
            // qualify.
            float minDistance = float.MaxValue;
            EnemyBehaviour nearestEnemy = null;

            foreach (var enemy in enemySummoner.SummonEnemies)
            {
                if (enemy.Dead.IsDead)
                {
                    continue;
                }
                if(enemy.Freezable.IsFrozen)
                {
                    continue;
                }

                var diff = enemy.transform.position - currentPosition;

                var distanceSqr = diff.sqrMagnitude;
                if (distanceSqr < minDistance)
                {
                    nearestEnemy = enemy;
                    minDistance = distanceSqr;
                }
            }
            return nearestEnemy;
        }
    }
}
