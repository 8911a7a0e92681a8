/*
 * Gives in-stage debug actions to the SRDebugger options panel, since Start hands this instance to
 * SROptions. Its setters only store values such as the score to add, a combo count, remaining time
 * or enemy force, and the matching execute methods later pass them to the injected Zenject
 * services. Start also subscribes to mission start and finish events to add and remove one
 * "Mission" option per running mission, tracked in optionDefinitionDictionary. It logs a clear
 * report on stage success outside standalone areas and counts continues for that report. OnDestroy
 * removes any leftover mission options and drops every injected reference.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UniRx;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    /// Debugging.
    /// 毎シーンで起動できるコンポーネント
    /// 隠しコマンドみたいな設定はここに用意する
    /// </summary>
    public class IngameDebugCommand : MonoBehaviour
    {
        /// <summary>
        /// Zenject fills these fields before Start. Most methods below call them with no null
        /// check, so they must not run before injection or after OnDestroy has nulled them.
        /// </summary>
        [Inject] private IPlayerList                                playerList;
        [Inject] private IEnemyList                                 enemyList;
        [Inject] private IPortalList                                portalList;
        [Inject] private IPlayerSettingsSetter                      playerSettings;
        [Inject] private IPortalConditionRepository                 portalConditionRepository;
        [Inject] private IStageScoreSetter                          scoreSetter;
        [Inject] private IFieldItemSpawner                          itemSpawner;
        [Inject] private IHitComboUpdater                           hitComboUpdater;
        [Inject] private IHitComboSetter                            hitComboSetter;
        [Inject] private IStageElapsedTime                          stageElapsedTime;
        [Inject] private IStageSuccessEventTrigger                  stageSuccessEvent;
        [Inject] private IStageContinueEvent                        stageContinueEvent;
        [Inject] private ICurrentArea                               currentArea;
        [Inject] private IStageListData                             stageListData;
        [Inject] private IDeathPenaltySpawnTimer                    deathPenaltySpawnTimer;
        [Inject] private IMissionEvent                              missionEvent;
        /// <summary>
        /// Searched by GetMissionUpdater, which matches an updater's ContentsType against a
        /// mission's contents.
        /// </summary>
        [Inject] private List<IMissionUpdater>                      missionUpdaters;
        [Inject] private IMultiplayerLocationResolver               locationResolver;
        [Inject] private IGameState                                 gameState;
        [Inject] private ITutorialModel                             tutorialModel;
        [Inject] private IResultModel                               resultModel;
        [Inject] private IMainContainerKeyData                      mainContainerKeyData;
        [Inject] private IPauseEventSetter                          pauseEventSetter;
        
        /// <summary>
        /// These four read-through properties fall back to false or default when playerSettings is
        /// null, for example after OnDestroy.
        /// </summary>
        public bool                                         IsPlayerInvincible => playerSettings != null ? playerSettings.IsInvincible : false;
        public float                                        KickPower => playerSettings != null ? playerSettings.KickForce : default;
        public int                                          IceBulletMaxAmount => playerSettings != null ? playerSettings.IceShotBulletMax : default;
        public float                                        IceBulletRechargeInterval => playerSettings != null ? playerSettings.IceShotRechargeInterval : default;
        /// <summary>
        /// AddScore adds this amount to the player index in AddScoreTargetPlayer, which starts at
        /// 0.
        /// </summary>
        public int                                          AddScoreValue { get; private set; } = 10000;
        public int                                          AddScoreTargetPlayer { get; private set; }
        /// <summary>
        /// Starts at 0, so ForceSetCombo does nothing until a positive value is set through
        /// ForceSetComboValue.
        /// </summary>
        public int                                          ComboValue { get; private set; }
        /// <summary>
        /// Held here until SetStageRemainTime passes it to deathPenaltySpawnTimer.
        /// </summary>
        public float                                        StageRemainTimeValue { get; private set; } = 60.0f;
        public FieldItemID                                  SpawnItem { get; private set; }
        public bool                                         IsDebugMissionSuccess { get; private set; } = true;
        public float                                        EnemyDamageAmount { get; private set; } = 1.0f;
        /// <summary>
        /// Applied by AddExternalForceCurrentEnemies, to every enemy with a force adder and to
        /// their direct summons.
        /// </summary>
        public Vector3                                      EnemyExternalForce { get; private set; } = new Vector3(16, 0, 0);

        /// <summary>
        /// Incremented before use, so with three portals the first warp goes to index 1, then 2,
        /// then 0.
        /// </summary>
        private int                                         currentWarpPortalIndex = 0;
        /// <summary>
        /// Raised by continue events and printed in the clear report; nothing in this class resets
        /// it.
        /// </summary>
        private int                                         stageContinueCount = 0;
        /// <summary>
        /// Keyed by mission ID. Dictionary.Add throws if a mission with the same ID starts again
        /// before its finish event removes the entry.
        /// </summary>
        private Dictionary<string, SRDebugger.OptionDefinition> optionDefinitionDictionary = new Dictionary<string, SRDebugger.OptionDefinition>();

        public void SetIsPlayerInvincible(bool isInvincible)
        {
            playerSettings.SetIsInvincible(isInvincible);
        }

        public void SetKickPower(float value)
        {
            playerSettings.SetKickPower(value);
        }

        public void DamageCurrentEnemies(float damageAmount)
        {
            // Works on an array copy, so if applying damage changes the enemy list the loop still
            // runs over a stable set.
            var enemyList                                   = this.enemyList.List.ToArray();
            // One message object is reused and refreshed with each target's position before it is
            // applied.
            var enemyDamageMassage                          = new EnemyDamageMassage();
            var damage                                      = new Damage(damageAmount, DamageLayer.All);

            foreach (var enemy in enemyList)
            {
                enemyDamageMassage.Refresh(damage, enemy.transform.position, damage.Amount);
                EnemyApplyDamage(enemy, enemyDamageMassage);
            }
        }

        /// <summary>
        /// Damages the enemy, then recurses into its summons, so a summon that is itself a summoner
        /// passes the damage down another level. The summon list is copied before iterating, and
        /// null entries (destroyed summons) are skipped. The shared message is refreshed with each
        /// summon's position, keeping the damage value the caller set.
        /// </summary>
        private void EnemyApplyDamage(EnemyBehaviour enemy, EnemyDamageMassage damageMassage)
        {
            // The out flag from ApplyDamage is discarded here.
            enemy.ApplyDamage(damageMassage, out bool _);

            // エネミー召喚体にもダメージを与える（ボス）
            if (enemy.TryGetComponent(out IEnemySummoner enemySummoner))
            {
                foreach (var summonedEnemy in new List<EnemyBehaviour>(enemySummoner.SummonEnemies))
                {
                    if (summonedEnemy == null) { continue; }
                    damageMassage.Refresh(damageMassage.Damage, summonedEnemy.transform.position, damageMassage.Damage.Amount);
                    EnemyApplyDamage(summonedEnemy, damageMassage);
                }
            }
        }

        /// <summary>
        /// Unlike DamageCurrentEnemies, this reaches only the direct summons of each summoner and
        /// does not recurse further. Enemies without an IEnemyExternalForceAdder are skipped.
        /// </summary>
        public void AddExternalForceCurrentEnemies()
        {
            var enemyList                                   = this.enemyList.List.ToArray();
            foreach (var enemy in enemyList)
            {
                if (enemy.TryGetComponent(out IEnemyExternalForceAdder adder))
                {
                    adder.AddExternalForce(EnemyExternalForce);
                }

                // エネミー召喚体にも加える（ボス）
                if (enemy.TryGetComponent(out IEnemySummoner enemySummoner))
                {
                    // The summon list is copied so that a change to it while force is applied does
                    // not break the loop.
                    foreach (var summonedEnemy in new List<EnemyBehaviour>(enemySummoner.SummonEnemies))
                    {
                        if (summonedEnemy == null) { continue; }
                        if (summonedEnemy.TryGetComponent(out IEnemyExternalForceAdder summonedAdder))
                        {
                            summonedAdder.AddExternalForce(EnemyExternalForce);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Looks up each portal's condition by its Address and marks it unlocked; BootAreaPortals
        /// does the same with the booted flag.
        /// </summary>
        public void UnlockAreaPortals()
        {
            foreach (var portal in portalList.List)
            {
                portalConditionRepository.GetCondition(portal.Address).SetIsUnlocked(true);
            }
        }

        public void BootAreaPortals()
        {
            foreach (var portal in portalList.List)
            {
                portalConditionRepository.GetCondition(portal.Address).SetIsBooted(true);
            }
        }

        /// <summary>
        /// Each call moves every player to the next portal in the list, wrapping round at the end.
        /// An empty list leaves the index and the players unchanged.
        /// </summary>
        public void WarpToEachPortal()
        {
            var list                                        = portalList.List;
            if (list.Count == 0) { return; }
            // Modulo keeps the index within the current count even if the list shrank since the
            // last call; with 3 portals the calls visit 1, 2, 0, 1 and so on.
            currentWarpPortalIndex                          = (currentWarpPortalIndex + 1) % list.Count;

            if (list.Count <= currentWarpPortalIndex) { return; }

            var targetPortal                                = list[currentWarpPortalIndex];

            foreach (var player in playerList.Players)
            {
                // The resolver turns the portal position into a separate target for each player.
                var resolvedPosition                        = locationResolver.Resolve(targetPortal.transform.position, player);
                player.SetPosition(resolvedPosition);
            }
        }

        /// <summary>
        /// Kills all players by setting their HP to 0, but only in the Playing state and only when
        /// the main page container exists, holds no more than one page and is not in a transition.
        /// </summary>
        public void ExecutePlayersSuicide()
        {
            if (gameState.Current.Value != GameState.Playing) { return; }
            // ポーズ中は許可しない
            var pageContainer                               = UnityScreenNavigator.Runtime.Core.Page.PageContainer.Find(mainContainerKeyData.MainPageContainerKey);
            if (pageContainer == null) { return; }
            // A second page on the container stack counts as paused and blocks the command.
            if (1 < pageContainer.Pages.Count) { return; }
            if (pageContainer.IsInTransition) { return; }
            
            foreach (var player in playerList.Players)
            {
                player.Condition.Health.SetHp(0);
            }
        }

        public void AddScore()
        {
            scoreSetter.AddScore(AddScoreTargetPlayer, AddScoreValue);
        }

        public void SetAddScoreValue(int value)
        {
            AddScoreValue = value;
        }

        public void SetAddScoreTargetPlayer(int value)
        {
            AddScoreTargetPlayer = value;
        }

        /// <summary>
        /// Sets the count to one below the target and then calls AddCombo, so the last step is a
        /// normal combo addition. For example, ComboValue 5 gives SetCount(4) and then AddCombo.
        /// </summary>
        public void ForceSetCombo()
        {
            if (ComboValue <= 0) { return; }

            hitComboSetter.SetCount(ComboValue - 1);
            hitComboUpdater.AddCombo();
        }

        public void ForceSetComboValue(int value)
        {
            ComboValue = value;
        }

        /// <summary>
        /// ExecuteSpawnItem casts these values straight to ItemID, which keeps the number. Each
        /// value here therefore has to equal the matching ItemID value.
        /// </summary>
        public enum FieldItemID
        {
            PowerUp_MoveSpeed                               = 100,
            PowerUp_ShotPower                               = 101,
            PowerUp_ShotRange                               = 102,
            Heal                                            = 110,
            Key_PortalKey_Circle                            = 201,
            Key_PortalKey_Diamond                           = 202,
            Key_PortalKey_Square                            = 203,
            Key_SealingStone                                = 210,
            Score_KAPPAMAKI                                 = 1000,
            Score_TEKKAMAKI                                 = 1001,
            Score_TAMAGO                                    = 1002,
            Score_IKA                                       = 1003,
            Score_TAKO                                      = 1004,
            Score_SALMON                                    = 1005,
            Score_EBI                                       = 1006,
            Score_MAGURO                                    = 1007,
            Score_IKURA                                     = 1008,
            Score_UNI                                       = 1009,
            Score_Giftbug                                   = 1100,
            PresentBox_White                                = 10000,
            PresentBox_Gold                                 = 10001,
        }

        public void SetSpawnItem(FieldItemID itemID)
        {
            SpawnItem                                       = itemID;
        }

        public void ExecuteSpawnItem()
        {
            // The item drops at the leader's position plus the spawner's shared DropOffset.
            var pos                                         = playerList.GetLeader().Position + FieldItemSpawner.DropOffset;
            itemSpawner.SpawnDropItem((ItemID)SpawnItem, pos);
        }

        public void SetStageRemainTimeValue(float value)
        {
            StageRemainTimeValue                            = value;
        }

        public void SetStageRemainTime()
        {
            deathPenaltySpawnTimer.SetRemainingTime(StageRemainTimeValue);
        }

        /// <summary>
        /// Updates the stored setting and also each current player's remaining-bullet maximum, so
        /// players already in the stage change at once.
        /// </summary>
        public void SetIceBulletMaxAmount(int value)
        {
            playerSettings.SetIceShotBulletMax(value);
            foreach (var player in playerList.Players)
            {
                player.IceShooter.BulletRemaining.SetMaxCount(value);
            }
        }

        /// <summary>
        /// Only the stored setting changes here; current players' shooters are not touched, unlike
        /// SetIceBulletMaxAmount.
        /// </summary>
        public void SetIceBulletRechargeInterval(float value)
        {
            playerSettings.SetIceShotRechargeInterval(value);
        }

        public void SetIsDebugMissionSuccess(bool value)
        {
            IsDebugMissionSuccess = value;
        }

        public void SetEnemyDamageAmount(float value)
        {
            EnemyDamageAmount = value;
        }

        public void SetEnemyExternalForce(Vector3 value)
        {
            EnemyExternalForce = value;
        }

        /// <summary>
        /// ゲームステージ中で、かつチュートリアル中・ポーズ中でなければ強制クリア
        /// </summary>
        public void ForceStageClear()
        {
            var isPlaying                                   = gameState.Current.Value == GameState.Playing;
            var isOnTutorial                                = tutorialModel.IsOnTutorial;
            var isPause                                     = pauseEventSetter.IsPause;
            if (!isPlaying || isOnTutorial || isPause) { return; }

            // This goes to the same stageSuccessEvent object whose OnSuccessRecieved stream Start
            // subscribes to for the clear report.
            stageSuccessEvent.NotifySuccess();
        }

        private void Start()
        {
            // Lets SROptions route panel actions to this instance.
            SROptions.Current.SetIngameDebugCommandInstance(this);

            // For each started mission, an option labelled "ID (EntryKey)" is added under
            // "Mission" with sort order 0. Pressing it finishes the mission through the updater
            // matching its contents. IsDebugMissionSuccess is read at press time, so changing it
            // after the option appears still takes effect.
            missionEvent.OnStarted
                        .TakeUntilDestroy(this)
                        .Subscribe(data => 
                        {
                            var option                      = SRDebugger.OptionDefinition.FromMethod(data.ID + " (" + data.DescriptionData.EntryKey + ")", () =>
                            {
                                var content                 = GetMissionUpdater(data.Contents);
                                // No updater registered for these contents means the press does
                                // nothing.
                                if (content == null) { return; }

                                var isSuccess               = IsDebugMissionSuccess;

                                content.Finish(data, isSuccess);
                            }, "Mission", 0);
                            optionDefinitionDictionary.Add(data.ID, option);
                            SRDebug.Instance.AddOption(option);
                        });

            // Removes the option when its mission finishes. An ID with no stored option, for
            // example one that was never added, is ignored.
            missionEvent.OnFinished
                        .TakeUntilDestroy(this)
                        .Subscribe(data =>
                        {
                            if (!optionDefinitionDictionary.TryGetValue(data.ID, out var option)) { return; }
                            SRDebug.Instance.RemoveOption(option);
                            optionDefinitionDictionary.Remove(data.ID);
                        });

            // Standalone areas produce no report.
            stageSuccessEvent.OnSuccessRecieved
                            .TakeUntilDestroy(this)
                            .Where(_ => !currentArea.IsStandAlone)
                            .Subscribe(_ => 
                            {
                                var worldNumber             = currentArea.World;
                                var stageNumber             = currentArea.Stage;
                                stageListData.GetStructure(worldNumber, stageNumber);

                                var count                   = stageContinueCount;
                                var stringBuilder           = new StringBuilder();
                                stringBuilder.Append("[StageClearReport]");
                                stringBuilder.AppendLine();
                                stringBuilder.Append($"Stage : {currentArea.World}-{currentArea.Stage}");
                                stringBuilder.AppendLine();
                                // The f2 format rounds to two decimals, so 83.456 is printed as
                                // 83.46.
                                stringBuilder.Append($"ClearTime : {stageElapsedTime.StageElapsedTime.Value:f2}");
                                stringBuilder.AppendLine();
                                stringBuilder.Append($"Score : {scoreSetter.TotalScore.Value}");
                                stringBuilder.AppendLine();
                                // The reward shown is resultModel's conversion of the current
                                // total score.
                                stringBuilder.Append($"RewardSushiCoin : {resultModel.ScoreToRewardCoin(scoreSetter.TotalScore.Value)}");
                                stringBuilder.AppendLine();
                                stringBuilder.Append($"ContinueCount : {count}");

                                // このLogだけはスタックトレースを表示しない
                                var originalLogType = Application.GetStackTraceLogType(LogType.Log);
                                // The previous stack-trace setting is saved and restored around
                                // this single Log call, so later Log messages keep their usual
                                // trace.
                                Application.SetStackTraceLogType(LogType.Log, StackTraceLogType.None);
                                Debug.Log(stringBuilder.ToString());
                                Application.SetStackTraceLogType(LogType.Log, originalLogType);
                            });

            // Every continue event adds one to the count shown as ContinueCount in the clear
            // report.
            stageContinueEvent.OnRecieved
                        .TakeUntilDestroy(this)
                        .Subscribe(_ => stageContinueCount++);
        }

        private void OnDestroy()
        {
            // Options of missions that never finished are removed here. The null-conditional call
            // skips removal when SRDebug has no instance during teardown.
            foreach (var keyValuePair in optionDefinitionDictionary)
            {
                SRDebug.Instance?.RemoveOption(keyValuePair.Value);
            }
            optionDefinitionDictionary.Clear();
            playerList                                      = null;
            enemyList                                       = null;
            portalList                                      = null;
            playerSettings                                  = null;
            portalConditionRepository                       = null;
            scoreSetter                                     = null;

            itemSpawner                                     = null;
            hitComboUpdater                                 = null;
            hitComboSetter                                  = null;
            stageElapsedTime                                = null;
            stageSuccessEvent                               = null;
            stageContinueEvent                              = null;
            currentArea                                     = null;
            stageListData                                   = null;
            deathPenaltySpawnTimer                          = null;
            missionEvent                                    = null;
            missionUpdaters                                 = null;
            locationResolver                                = null;
            pauseEventSetter                                = null;
            gameState                                       = null;
            tutorialModel                                   = null;
            resultModel                                     = null;
            mainContainerKeyData                            = null;
        }

        /// <summary>
        /// Linear search that returns the first updater whose ContentsType equals the given
        /// contents, or null when none match.
        /// </summary>
        private IMissionUpdater GetMissionUpdater(MissionContents contents)
        {
            foreach (var updater in missionUpdaters)
            {
                if (updater.ContentsType == contents)
                {
                    return updater;
                }
            }
            return null;
        }
    }
}
