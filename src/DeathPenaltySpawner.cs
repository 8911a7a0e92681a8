/*
 * Spawns the death-penalty enemy when the spawn countdown finishes and resets that countdown
 * around stage events. A spawn picks a point near a living player, swaps to the penalty BGM, shows
 * a notice effect, and then creates the enemy, keeping a reference until it dies or is destroyed.
 * Stage start and continue restart the countdown, and defeating the penalty enemy also restores
 * the stage BGM. Finishing an area or reaching Success removes a live penalty enemy, and
 * IsOnEncounting reports whether an encounter is running.
 */
using System.Linq;
using Cysharp.Threading.Tasks;
using DarkTonic.MasterAudio;
using UniRx;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    public class DeathPenaltySpawner : MonoBehaviour, IDeathPenaltyEncountCondition
    {
        /// <summary>
        /// Becomes true as soon as a spawn begins. It turns false on a stage continue or when the
        /// penalty enemy is defeated.
        /// </summary>
        public IReadOnlyReactiveProperty<bool> IsOnEncounting => this.isOnEncounting;

        [SerializeField]
        private EnemySpawnObject deathPenaltySpawnObj;
        [SerializeField]
        private DeathPenaltySpawnSettings spawnSettings;
        [SerializeField]
        [SoundGroup]
        private string spawnVoice = default;

        [Inject] private IEnemySpawner spawner;
        [Inject] private IDeathPenaltySpawnTimer spawnTimer;
        [Inject] private IAreaSequenceEvent areaSequenceEvent;
        [Inject] private IGameState gameState;
        [Inject] private IPlayerList playerList;
        [Inject] private IDefeatEnemyEvent defeatEnemyEvent;
        [Inject] private IStageContinueEvent stageContinueEvent;
        [Inject] private ISystemOptionSettings systemOptionSettings;

        [Inject] private IStageStartEvent stageStartEvent;

        private readonly ReactiveProperty<bool> isOnEncounting = new(false);

        /// <summary>
        /// The live penalty enemy; null before a spawn, after its death is reported, or after it is
        /// destroyed here.
        /// </summary>
        private EnemyBehaviour deathPenalty = null;

        // 戦力外ペナルティ
        private static readonly string deathPenaltyBGM = "JIN_Death_P_App_A_01_Loop";
        /// <summary>
        /// BGM name saved on the first spawn of an encounter and played again when the penalty
        /// enemy is defeated.
        /// </summary>
        string stageBGM = null;

        private void Start()
        {
            this.spawnTimer.OnFinished
                .TakeUntilDestroy(this)
                .Subscribe(_ =>
                {
                    // Spawn runs fire-and-forget, so the voice plays at once rather than after the
                    // notice effect.
                    this.Spawn().Forget();
                    MasterAudio.PlaySound(this.spawnVoice);
                });

            this.areaSequenceEvent.OnAreaStarted
                .TakeUntilDestroy(this)
                .Subscribe(_ =>
                {
                    // Rewind only lengthens the countdown, so entering an area leaves at least
                    // SpawnWaitTime before the next spawn.
                    this.spawnTimer.Rewind(this.spawnSettings.SpawnWaitTime);
                });

            #region リセット処理

            this.areaSequenceEvent.OnAreaFinished
			    .TakeUntilDestroy(this)
                .Subscribe(_ =>
                {
                    this.DestroyDeathPenalty();
                });

            this.stageStartEvent.OnTriggered
                .TakeUntilDestroy(this)
                .Subscribe(_ =>
                {
                    this.ResetTimer();
                });

            this.stageContinueEvent.OnRecieved
                .TakeUntilDestroy(this)
                .Subscribe(_ =>
                {
                    this.ResetTimer();
                    this.isOnEncounting.Value = false;
                });

            // DistinctUntilChanged lets repeated Success values through only once per change into
            // that state.
            this.gameState.Current
                .TakeUntilDestroy(this)
                .DistinctUntilChanged()
                .Where(state => state == GameState.Success)
                .Subscribe(_ =>
                {
                    this.DestroyDeathPenalty();
                });

            // Only the penalty enemy's defeat resets the countdown, restores the stage BGM and
            // ends the encounter.
            this.defeatEnemyEvent.OnTriggered
                .TakeUntilDestroy(this)
                .Select(contents => contents.EnemyID)
                .Where(id => id == EnemyID.DeathPenalty)
                .Subscribe(_ =>
                {
                    this.ResetTimer();
                    this.ResetStageBGM();
                    this.isOnEncounting.Value = false;
                });

            #endregion
        }

        private void ResetTimer()
        {
            var diffType = this.systemOptionSettings.Difficulty.Value;
            // The countdown length depends on the difficulty option and on whether any player has
            // a curse ability equipped.
            var spawnTime = this.spawnSettings.GetSpawnTime(diffType, this.IsEquippedCurseAbility());
            this.spawnTimer.SetRemainingTime(spawnTime);
        }
        private bool IsEquippedCurseAbility()
        {
            // Returns true as soon as one player has any of the three curse abilities; an empty
            // player list gives false.
            foreach (var player in this.playerList.Players)
            {
                if (player.AbilitySlot.HasAnyAbility(
                    AbilityType.CurseOfAchichi,
                    AbilityType.CurseOfBrokenHeart,
                    AbilityType.CurseOfMeltingSnowman))
                {
                    return true;
                }
            }
            return false;
        }

        private Vector3 CalcSpawnPosition()
        {
            // Needs at least one living player, otherwise First throws.
            var to = this.playerList.Players.First(x => !x.Condition.IsDead).Transform.position;
            var randomVec2 = Random.insideUnitCircle;
            var randomDirection = new Vector3(randomVec2.x, 0, randomVec2.y);
            // For example, with SpawnDistanceFromPlayer at 8, the point lies 8 units from the
            // player in a random horizontal direction. A zero random vector normalizes to zero and
            // puts the point on the player.
            var spawnPosition = to + randomDirection.normalized * this.spawnSettings.SpawnDistanceFromPlayer;
            // The point is snapped to the nearest node of the active A* graph.
            return AstarPath.active.GetNearest(spawnPosition).position;
        }

        private async UniTaskVoid Spawn()
        {
            // The token is cancelled when this component is destroyed, which ends the notice wait
            // below.
            var token = this.GetCancellationTokenOnDestroy();

            var enemyPos = this.CalcSpawnPosition();
            var enemyRotation = Quaternion.AngleAxis(Random.Range(0.0f, 360.0f), Vector3.up);
            var spawnParam = new EnemySpawnParam
            {
                SpawnObject = this.deathPenaltySpawnObj,
                Position = enemyPos,
                Rotation = enemyRotation,
                IsLeader = false,
                IsPlaySpawnEffect = true,
                IsAddEnemyList = false,
                IsFitGround = false,
            };

            // BGM is saved and swapped only when no encounter is running, so a repeat spawn never
            // records the penalty BGM as the stage BGM.
            if (!this.isOnEncounting.Value)
            {
                var bgm = BGMPlayer.Instance;
                this.stageBGM = bgm.BGMName;
                bgm.Play(deathPenaltyBGM);
            }
            this.isOnEncounting.Value = true;


            // The enemy appears at the chosen spot only after the notice effect there has
            // finished.
            await this.spawner.SpawnNoticeEffect(spawnParam.Position, spawnParam.Rotation, token);

            // If this object was destroyed or the game left Playing during the notice, no enemy is
            // created, though IsOnEncounting stays true.
            if (token.IsCancellationRequested)
            {
                return;
            }
            if (this.gameState.Current.Value != GameState.Playing)
            {
                return;
            }

            this.deathPenalty = this.spawner.Spawn(in spawnParam);
            // When the enemy's death is reported, the reference is cleared so DestroyDeathPenalty
            // leaves it alone.
            this.deathPenalty.Dead
                .OnDeadOnceLifeTime()
                .TakeUntilDestroy(this)
                .Subscribe(_ =>
                {
                    this.deathPenalty = null;
                });
        }

        /// <summary>
        /// Kills the current penalty enemy at once. With none alive it does nothing, so repeated
        /// calls from area end and Success are harmless.
        /// </summary>
        private void DestroyDeathPenalty()
        {
            if (this.deathPenalty == null)
            {
                return;
            }
            this.deathPenalty.Dead.DieImmediately();
            this.deathPenalty = null;
        }

        private void ResetStageBGM()
        {
            var bgm = BGMPlayer.Instance;
            // Without a BGM player, or once something other than the penalty BGM is playing, the
            // music is left unchanged.
            if (bgm == null)
            {
                return;
            }

            if (bgm.BGMName != deathPenaltyBGM)
            {
                return;
            }
            bgm.Play(this.stageBGM);
        }
    }
}
