/*
 * Tracks the boss of the current area and publishes its name key, HP and gauge visibility as
 * observables. Each area start hides the gauge, drops the previous area's subscriptions and, in a
 * boss area, watches the wave spawner. The first spawned enemy carrying an IBossEnemyUIModel
 * becomes the boss, and its HP and show flag are relayed until the area finishes.
 */
using System;
using UniRx;
using Zenject;

namespace Gardador.SBW
{
    public class BossLifeGaugeModel : IBossLifeGaugeModel, IInitializable, IDisposable
    {
        [Inject] private ICurrentAreaObject currentAreaObj;
        [Inject] private IAreaSequenceEvent areaSequenceEvent;
        [Inject] private IEnemyMasterData enemyMasterData;

        /// <summary>
        /// Holds per-area spawner and boss subscriptions; Clear disposes them but keeps the
        /// container usable for the next area.
        /// </summary>
        private readonly CompositeDisposable disposables = new();
        /// <summary>
        /// Holds the two area-event subscriptions for the model's whole life; only Dispose releases
        /// them.
        /// </summary>
        private readonly CompositeDisposable areaSequenceEventDisposables = new();

        private Subject<string> onBossNameKey = new();
        private Subject<(float Value, float Max)> onChangeHp = new();
        private Subject<bool> onShowGauge = new();
        private EnemyBehaviour boss;

        IObservable<string> IBossLifeGaugeModel.OnBossNameKey() => onBossNameKey;
        IObservable<(float Value, float Max)> IBossLifeGaugeModel.OnChangeHp() => onChangeHp;
        IObservable<bool> IBossLifeGaugeModel.OnShowGauge() => onShowGauge;

        public void Initialize()
        {
            areaSequenceEvent.OnAreaStarted
                             .Subscribe(_ =>
                             {
                                 // Hiding first removes a gauge left from the previous area before
                                 // the new area is examined.
                                 onShowGauge.OnNext(false);
                                 disposables.Clear();

                                 var area = currentAreaObj.Current;
                                 var waveSpawner = area.EnemyWaveSpawner;

                                 // Non-boss areas add no spawn subscription, so the gauge stays
                                 // hidden there.
                                 if (currentAreaObj.Current.IsBossArea)
                                 {
                                     waveSpawner.OnSpawnEnemy().Subscribe(spawnedEnemy =>
                                     {
                                         OnSpawnEnemyBoss(spawnedEnemy.enemy);
                                     }).AddTo(disposables);
                                 }
                             })
                             .AddTo(areaSequenceEventDisposables);

            areaSequenceEvent.OnAreaFinished
                             .Subscribe(_ =>
                             {
                                 // Resetting boss here lets the next boss area choose a new boss;
                                 // OnAreaStarted leaves boss as it is.
                                 boss = null;
                                 disposables.Clear();
                                 onShowGauge.OnNext(false);
                             })
                             .AddTo(areaSequenceEventDisposables);
        }

        public void Dispose()
        {
            boss = null;
            
            currentAreaObj = null;
            
            onBossNameKey.Dispose();
            onChangeHp.Dispose();
            onShowGauge.Dispose();

            disposables.Dispose();
            areaSequenceEventDisposables.Dispose();
        }

        private void OnSpawnEnemyBoss(EnemyBehaviour enemy)
        {
            // Only the first qualifying enemy is taken; later spawns are ignored until boss is
            // cleared.
            if (boss != null)
            {
                return;
            }

            // An enemy without IBossEnemyUIModel leaves boss unset, so a later spawn can still
            // qualify.
            if (!enemy.TryGetComponent(out IBossEnemyUIModel bossEnemyUIModel))
            {
                return;
            }

            boss = enemy;

            onBossNameKey.OnNext(enemyMasterData.GetNameEntryKey(bossEnemyUIModel.ID));

            var bossHealth = bossEnemyUIModel.Health;

            // HpMax is read at each HP emission, so each pair carries the max at that moment, e.g.
            // (450, 1000).
            bossHealth.Hp.Subscribe(value =>
                      onChangeHp.OnNext((value, bossHealth.HpMax)))
                      .AddTo(disposables);

            bossEnemyUIModel.ShowBossLifeGauge
                            .Subscribe(show => onShowGauge.OnNext(show))
                            .AddTo(disposables);
        }
    }
}
