/*
 * Lets an enemy swap itself for a newly spawned one at its own position and rotation. Replace
 * spawns the new enemy, publishes old and new through OnReplaced, then kills itself instantly. The
 * subject behind OnReplaced is disposed on every death and recreated on revive, so listeners only
 * hear replacements from the life they subscribed in.
 */
using System;
using UniRx;
using UnityEngine;
using Zenject;
namespace Gardador.SBW
{
    /// <summary>
    /// 自己置換
    /// </summary>
    public class EnemyReplacer : MonoBehaviour, IEnemyReplaceObservable, IEnemyReplacer
    {
        [Inject]
        IEnemySpawner enemySpawner;

        Subject<IEnemyReplaceResult> onReplaced = new Subject<IEnemyReplaceResult>();
        /// <summary>
        /// A single result object is reused and cleared right after publishing, so listeners must
        /// read its fields during the callback.
        /// </summary>
        EnemyReplaceResult replaceResult = new EnemyReplaceResult();
        EnemyBehaviour selfBehaviour = null;

        IObservable<IEnemyReplaceResult> IEnemyReplaceObservable.OnReplaced()
        {
            return this.onReplaced;
        }

        public void Replace(EnemySpawnObject spawnObject)
        {
            // The replacement is spawned silently: no spawn effect, no ground fit, and it is not
            // added to the enemy list.
            EnemySpawnParam param = new EnemySpawnParam()
            {
                SpawnObject = spawnObject,
                Position = transform.position,
                Rotation = transform.rotation,
                IsLeader = false,
                IsPlaySpawnEffect = false,
                IsAddEnemyList = false,
                IsFitGround = false,
            };

            replaceResult.NewEnemy = enemySpawner.Spawn(param);
            replaceResult.OldEnemy = this.selfBehaviour;

            onReplaced.OnNext(this.replaceResult);

            replaceResult.Clear();

            // 自分を即死する
            selfBehaviour.Dead.DieImmediately();
        }

        private void Start()
        {
            // Replace relies on selfBehaviour, so it is usable only after Start.
            selfBehaviour = GetComponent<EnemyBehaviour>();
            selfBehaviour.Dead.OnRevive()
                .Subscribe(_ =>
                {
                    this.onReplaced = new Subject<IEnemyReplaceResult>();
                })
                .AddTo(this);

            selfBehaviour.Dead.OnDeadAlways()
                .Subscribe(_ =>
                {
                    if (this.onReplaced != null)
                    {
                        this.onReplaced.Dispose();
                        this.onReplaced = null;
                    }
                })
                .AddTo(this);
        }

        private class EnemyReplaceResult : IEnemyReplaceResult
        {
            public EnemyBehaviour NewEnemy { get; set; }
            public EnemyBehaviour OldEnemy { get; set; }

            public void Clear()
            {
                NewEnemy = null;    
                OldEnemy = null;
            }
        }
    }
}
