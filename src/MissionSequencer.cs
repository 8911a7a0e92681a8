/*
 * Drives mission flow over a stage. When a stage starts, every stage mission gets a condition
 * registered by the updater that handles its contents type. When an area's missions are triggered,
 * each mission that hasn't succeeded and is active on start or already unlocked is unlocked and,
 * if it may still be tried, queued. Tick then starts the queued missions once no hit combo or gift
 * bug count is pending. A successful finish unlocks follow-up missions and drops rewards, and a
 * failed stage or finished area ends every running area mission and empties the queue.
 */
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    /// ミッションの進行状況を管理する
    /// </summary>
    public class MissionSequencer : IInitializable, ITickable, System.IDisposable
    {
        [Inject] private List<IMissionUpdater> updaters = new();
        [Inject] private IMissionDataRepository missionDataRepository;
        [Inject] private IMissionConditionSetter missionConditionRepository;
        [Inject] private IStageStartEvent stageStartEvent;
        [Inject] private IStageFailedEvent stageFailedEvent;
        [Inject] private IAreaSequenceEvent areaSequenceEvent;
        [Inject] private IMissionEvent missionEvent;
        [Inject] private ICurrentArea currentArea;
        [Inject] private IPlayerList playerList;
        [Inject] private IHitCombo hitCombo;
        [Inject] private IGiftbugCounter giftbugCounter;
        [Inject] private IFieldItemSpawnHelper itemSpawnHelper;
        [Inject] private IItemConditionRepository itemConditionRepository;

        private readonly CompositeDisposable disposables = new();

        private readonly Dictionary<MissionContents, IMissionUpdater> updaterDictionary = new();

        // Tickで更新するミッションは選択肢で選べない他ミッションのクリア判定をするため、
        // 直接実行はさせずミッションデータの保管のみを行い
        // Tickで管理しているリストに保管された後、ミッションを開始させる
        private readonly List<MissionData> waitingMissionList = new();

        public void Initialize()
        {
            // There is one updater per contents type, so two updaters with the same type make
            // Dictionary.Add throw.
            foreach (var updater in updaters)
            {
                updaterDictionary.Add(updater.ContentsType, updater);
            }

            stageStartEvent.OnTriggered
                .Subscribe(_ =>
                {
                    // ステージの開始時に
                    // ステージが持つミッションを全てミッションクリア管理クラスに登録
                    var missionDataArray = missionDataRepository.GetStageMissions();
                    // Creating each condition up front lets the later area and finish handling
                    // read it through the condition repository.
                    foreach (var missionData in missionDataArray)
                    {
                        if (updaterDictionary.TryGetValue(missionData.Contents, out var updater))
                        {
                            updater.Register(missionData);
                        }
                    }
                })
                .AddTo(disposables);

            stageFailedEvent.OnFailedRecieved
                .Subscribe(_ => FinishMissionsOnAreaFinished())
                .AddTo(disposables);

            areaSequenceEvent.OnAreaFinished
                .Subscribe(_ => FinishMissionsOnAreaFinished())
                .AddTo(disposables);

            areaSequenceEvent.OnAreaMissionTriggered
                .Subscribe(_ =>
                {
                    // エリア開始時の開始できるミッションを検索
                    ExecuteAreaMissions();
                    // Calling Tick right away starts the queued missions at once when no combo or
                    // gift bug count holds them back. Otherwise they wait for later frames.
                    Tick();
                }).AddTo(disposables);

            missionEvent.OnFinished
                .Subscribe(mission =>
                {
                    // Only successful missions unlock follow-ups and drop rewards. Failed ones
                    // just end.
                    if (missionConditionRepository.GetCondition(mission.ID).IsSucceed.Value)
                    {
                        UnlockNextMissions(mission);
                        SpawnRewardItems(mission);
                    }
                }).AddTo(disposables);
        }

        public void Tick()
        {
            // Queued missions wait while either a combo count or a gift bug count is above zero,
            // and they stay in the list until both are zero.
            if (0 < hitCombo.Count.Value)
            {
                return;
            }

            if (0 < giftbugCounter.Count.Value)
            {
                return;
            }

            foreach (var missionData in waitingMissionList)
            {
                var condition = missionConditionRepository.GetCondition(missionData.ID);
                if (updaterDictionary.TryGetValue(missionData.Contents, out var updater))
                {
                    updater.Start(missionData);
                }

                // The mission is marked challenged even when no updater matches, which makes a
                // single-attempt mission untryable from then on.
                condition.SetMissionChallenged();
            }

            // Clearing the list after the loop empties the queue, so each queued mission is
            // started once.
            waitingMissionList.Clear();
        }

        public void Dispose()
        {
            disposables.Dispose();
        }

        private void ExecuteAreaMissions()
        {
            var areaMissions = missionDataRepository.GetAreaMissions();
            foreach (var missionData in areaMissions)
            {
                var condition = missionConditionRepository.GetCondition(missionData.ID);
                // Missions that have already succeeded are not rerun when the area starts again.
                if (condition.IsSucceed.Value)
                {
                    continue;
                }

                if (missionData.IsActiveOnStart || condition.IsUnlocked.Value)
                {
                    ExecuteMission(missionData);
                }
            }
        }

        /// <summary>
        /// ミッションを実行する
        /// </summary>
        private void ExecuteMission(MissionData data)
        {
            Unlock(data);
            // Missions that can no longer be tried are still unlocked, but they are not queued.
            if (missionConditionRepository.GetCondition(data.ID).IsTryable)
            {
                waitingMissionList.Add(data);
            }
        }

        /// <summary>
        /// 次のミッションを実行する
        /// </summary>
        private void UnlockNextMissions(MissionData mission)
        {
            foreach (var missionId in mission.UnlockMissions)
            {
                var nextMissionData = missionDataRepository.GetMissionFromId(missionId);
                // Follow-ups valid in the current area are queued at once. Others are only marked
                // unlocked, so that ExecuteAreaMissions picks them up when their area's missions
                // are triggered.
                if (nextMissionData.IsExecutableArea(currentArea.Area))
                {
                    ExecuteMission(nextMissionData);
                    continue;
                }

                // 今のエリア以外なら解放済みフラグだけ立てる
                Unlock(nextMissionData);
            }
        }

        private void Unlock(MissionData data)
        {
            missionConditionRepository.GetCondition(data.ID).SetIsUnlocked(true);
        }

        private void SpawnRewardItems(MissionData mission)
        {
            // The leader's drop gets the key items, the gold present items with their alternative
            // table, and one lottery white box.
            var waitingBasePos = playerList.GetLeader().Position + FieldItemSpawner.DropOffset;

            var spawnRequestItemList = new SpawnRequestItemList();
            spawnRequestItemList.AddKeyItems(mission.RewardKeyItems);
            spawnRequestItemList.AddGoldPresentBoxItems(mission.RewardGoldPresentItems, mission.RewardAlternativeBoxTable);
            spawnRequestItemList.AddLotteryWhitePresentBox(mission.RewardPresentBoxTable);

            itemSpawnHelper.SpawnAsDropItems(spawnRequestItemList, waitingBasePos, 2f);

            // Each other living player gets a white box lottery, plus one from the alternative
            // table when every gold present reward is already obtained. Example: a leader, one
            // dead player and two living players give three drop spots.
            var hasAllItems = itemConditionRepository.HasAllItems(mission.RewardGoldPresentItems);
            var players = playerList.Players;

            foreach (var player in players)
            {
                if(player.Condition.IsLeader || player.Condition.IsDead)
                {
                    continue; 
                }

                var pos = player.Position + FieldItemSpawner.DropOffset;

                // The list is reused, so it is cleared before each player's drop.
                spawnRequestItemList.Clear();
                spawnRequestItemList.AddLotteryWhitePresentBox(mission.RewardPresentBoxTable);

                if (hasAllItems)
                {
                    spawnRequestItemList.AddLotteryWhitePresentBox(mission.RewardAlternativeBoxTable);
                }

                itemSpawnHelper.SpawnAsDropItems(spawnRequestItemList, pos, 2f);
            }
        }

        /// <summary>
        /// エリアミッションを終了させる
        /// </summary>
        private void FinishMissionsOnAreaFinished()
        {
            // Every updater ends its running area missions as failed, while stage missions keep
            // running.
            foreach (var updater in updaters)
            {
                updater.Finish(MissionType.AreaMission);
            }

            // Queued missions that haven't started yet are discarded.
            waitingMissionList.Clear();
        }
    }
}
