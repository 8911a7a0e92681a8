/*
 * Tracks whether an enemy is dead and announces death and revival through UniRx subjects. Normal
 * death is detected by watching the injected health's Hp stream, while DieImmediately forces death
 * and then runs the callback given to SetImmediatelyDestroy. OnDeadAlways fires on every death;
 * OnDeadOnceLifeTime fires once and is then disposed, and Revive creates a fresh subject for the
 * next life. InitializeEnemy must run after injection has set health, and Dispose tears down the
 * subjects and the Hp subscription.
 */
using System;
using UnityEngine;
using UniRx;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    ///     死亡管理クラス
    ///     各種デッドステータスの管理を行います
    /// </summary>
    public class EnemyDead : IEnemyDeadController, IEnemyDeadState, IEnemyInitializable, IDisposable
    {
        [Inject] private IEnemyHealth health;

        private Subject<EnemyDeadState> onDeadAlways = new Subject<EnemyDeadState>();
        private Subject<EnemyDeadState> onDeadOnceLifeTime = new Subject<EnemyDeadState>();
        private Subject<Unit> onRevive = new Subject<Unit>();
        private bool isDead;
        private Action immediatelyDestroyAction;
        private IDisposable hpChangeDisposer;

        public bool IsDead => isDead;

        public IObservable<EnemyDeadState> OnDeadAlways() => onDeadAlways;

        public IObservable<EnemyDeadState> OnDeadOnceLifeTime() => onDeadOnceLifeTime;

        public IObservable<Unit> OnRevive() => onRevive;


        public void SetImmediatelyDestroy(Action action)
        {
            immediatelyDestroyAction = action;
        }

        #region IEnemyInitializable 実装メソッド

        void IEnemyInitializable.InitializeEnemy(GameObject enemyObject)
        {
            // DistinctUntilChanged drops repeated Hp values, and the IsDead filter blocks a second
            // death while already dead. For example, Hp going 2, 0, -1 fires once. The condition
            // reads health.Hp.Value again instead of using the emitted value.
            hpChangeDisposer = health.Hp
                    .DistinctUntilChanged()
                    .Where(_ => !IsDead)
                    .Where(_ => health.Hp.Value <= 0)
                    .Subscribe(_ =>
                    {
                        // 通常死亡
                        isDead = true;

                        onDeadAlways.OnNext(EnemyDeadState.Normal);
                        onDeadOnceLifeTime.OnNext(EnemyDeadState.Normal);
                        // From here until Revive the once-per-life subject is gone. A later
                        // DieImmediately takes the IsDead branch and never touches the null field.
                        onDeadOnceLifeTime.Dispose();
                        onDeadOnceLifeTime = null;
                    });
        }

        void IEnemyDeadController.DieImmediately()
        {
            // When the enemy is already dead, the events are skipped and only the destroy callback
            // runs. Both paths expect SetImmediatelyDestroy to have been called first.
            if (IsDead)
            {
                immediatelyDestroyAction();
                return;
            }

            isDead = true;

            onDeadAlways.OnNext(EnemyDeadState.Immediately);
            onDeadOnceLifeTime.OnNext(EnemyDeadState.Immediately);
            onDeadOnceLifeTime.Dispose();
            onDeadOnceLifeTime = null;
            immediatelyDestroyAction();
        }

        void IEnemyDeadController.DestroyImmediately()
        {
            immediatelyDestroyAction();
        }

        void IEnemyDeadController.Revive()
        {
            // Hp is not touched here, so the enemy must be healed elsewhere. Otherwise the Hp
            // subscription stays quiet until Hp changes again.
            isDead = false;
            // Anyone subscribed before the death held the disposed subject, so they must call
            // OnDeadOnceLifeTime again to hear the next death.
            onDeadOnceLifeTime = new Subject<EnemyDeadState>();
            onRevive.OnNext(Unit.Default);
        }
        #endregion IEnemyInitializable 実装メソッド


        #region IDisposable 実装
        public void Dispose()
        {
            #region 依存オブジェクトの解放

            immediatelyDestroyAction = null;
            health = null;

            #endregion 依存オブジェクトの解放


            #region Disposeメソッド実装

            onDeadAlways.Dispose();
            onDeadAlways = null;

            // onDeadOnceLifeTime is null while the enemy is dead, and hpChangeDisposer is null if
            // InitializeEnemy never ran. That is why both are checked before disposal.
            if (onDeadOnceLifeTime != null)
            {
                onDeadOnceLifeTime.Dispose();
                onDeadOnceLifeTime = null;
            }

            onRevive.Dispose();
            onRevive = null;

            if (hpChangeDisposer != null)
            {
                hpChangeDisposer.Dispose();
                hpChangeDisposer = null;
            }

            #endregion Disposeメソッド実装
        }
        #endregion IDisposable 実装
    }
}
