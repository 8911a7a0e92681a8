/*
 * Runs a per-area sweep challenge as a state machine and requests a prize when the challenge is
 * won. An area start during a continue sets StandbyFirstSpawn, and the enemy count rising from
 * zero sets StandbyComboStart. The combo timer starting from there sets OnChallenge, and the count
 * falling to zero while Playing and OnChallenge sets Succeeded. When the combo timer finishes,
 * Succeeded spawns gift prizes at the camera target, plays a success voice for a random player and
 * returns to StandbyFirstSpawn, while OnChallenge becomes Failed.
 */
using UnityEngine;
using Zenject;
using UniRx;

namespace Gardador.SBW
{
    public class SweepStateUpdater : IInitializable, System.IDisposable
    {
        [Inject]
        private IAreaSequenceEvent areaSequenceEvent;
        [Inject]
        private IStageContinueEvent stageContinueEvent;
        [Inject]
        private IGameState gameState;
        [Inject]
        private IEnemyList enemyList;
        [Inject]
        private IHitComboUpdater hitComboUpdater;
        [Inject]
        private IPrizeSpawnEventTrigger prizeSpawnEventer;
        [Inject]
        private IPlayerCamera playerCamera;
        [Inject]
        private IPlayerList playerList;
        [Inject]
        private IPrizeSpawnerSettings spawnerSettings;

        private readonly CompositeDisposable disposables = new CompositeDisposable();
        /// <summary>
        /// Holds the enum's default value until the first transition sets it.
        /// </summary>
        private SweepState sweepState;

        public void Initialize()
        {
            UpdateStateAtAreaStart();

            UpdateStateAtEnemyListSpawned();

            UpdateStateAtStartHitCombo();

            UpdateStateAtFinishHitCombo();

            UpdateStateAtEnemyListCleared();
        }

        public void Dispose()
        {
            disposables.Dispose();
        }

        private void UpdateStateAtAreaStart()
        {
            areaSequenceEvent.OnAreaStarted
                .Where(_ => stageContinueEvent.IsContinue)
                .Subscribe(_ =>
                {
                    SetSweepState(SweepState.StandbyFirstSpawn);
                })
                .AddTo(disposables);
        }

        private void UpdateStateAtEnemyListSpawned()
        {
            // Pairwise needs two distinct counts, so the first count seen never counts as a spawn.
            // A change from 0 to 3 triggers it, but one from 3 to 5 does not.
            enemyList.EnemyCount
                .DistinctUntilChanged()
                .Pairwise()
                .Where(pair => pair.Previous <= 0 && 0 < pair.Current)
                .Subscribe(_ =>
                {
                    SetSweepState(SweepState.StandbyComboStart);
                })
                .AddTo(disposables);
        }

        private void UpdateStateAtStartHitCombo()
        {
            hitComboUpdater.OnComboTimerStarted
                .Where(_ => sweepState == SweepState.StandbyComboStart)
                .Subscribe(_ =>
                {
                    SetSweepState(SweepState.OnChallenge);
                })
                .AddTo(disposables);
        }

        private void UpdateStateAtFinishHitCombo()
        {
            hitComboUpdater.OnComboTimerFinished
                .Subscribe(_ =>
                {
                    // Succeeded is handled first and leaves the state at StandbyFirstSpawn, so the
                    // OnChallenge check below cannot also fire for the same event.
                    if (sweepState == SweepState.Succeeded)
                    {
                        var request = new PrizeSpawnRequest(playerCamera.TargetPoint, spawnerSettings.GiftbugSpawnNum);
                        prizeSpawnEventer.RequestGiftbug(request);
                        IPlayer player = playerList.Players.GetRandom();
                        PlayerCharacterVoice.PlaySoundAndForget(player.Character, "Success");
                        SetSweepState(SweepState.StandbyFirstSpawn);
                    }

                    // Failed has no handling of its own here; the next area start or enemy spawn
                    // from zero moves it on.
                    if (sweepState == SweepState.OnChallenge)
                    {
                        SetSweepState(SweepState.Failed);
                    }
                })
                .AddTo(disposables);
        }

        private void UpdateStateAtEnemyListCleared()
        {
            enemyList.EnemyCount
                .DistinctUntilChanged()
                .Where(count => count <= 0)
                .Where(_ => gameState.Current.Value == GameState.Playing)
                .Where(_ => sweepState == SweepState.OnChallenge)
                .Subscribe(_ =>
                {
                    SetSweepState(SweepState.Succeeded);
                })
                .AddTo(disposables);
        }

        private void SetSweepState(SweepState state)
        {
            sweepState = state;
        }
    }
}
