/*
 * Serves the result screen as a facade over the game services it uses. Score, coins, players and
 * input come straight from injected holders. The class computes the coin reward and turns "score
 * view popped" signals into awaitable tasks. SaveStageCondition records the clear, runs the
 * unlockers and finally writes the save to disk.
 */
using Cysharp.Threading.Tasks;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using UniRx;
using Zenject;

namespace Gardador.SBW
{
    public class ResultModel : IResultModelSetter
    {
        [Inject] IMainContainerKeyData mainContainerKeyData;
        [Inject] IScoreGaugeColorMasterData scoreGaugeColorMasterData;
        [Inject] IResultKeyData resultKeyData;
        [Inject] ITreasureResultModelSetter treasureResultModel;
        [Inject] IStageSelectMapModelSetter stageSelectMapModel;
        [Inject] IStageScoreSetter stageScore;
        [Inject] ISushiCoinSetter sushiCoinHolder;
        [Inject] IPlayerList playerList;
        [Inject] IPostIngameEventTrigger postIngameEventTrigger;
        [Inject] ICurrentArea currentArea;
        [Inject] IStageConditionRepository stageConditionRepository;
        [Inject] IItemConditionRepository itemConditionRepository;
        [Inject] IGameProgressUpdater gameProgressUpdater;
        [Inject] ISaveLoadEventSetter saveLoadEvent;
        [Inject] ISaveDataHolder saveDataHolder;
        [Inject] IPlayerInputAssigner inputAssigner;
        [Inject] IIngameHiddenTomCondition ingameHiddenTomCondition;
        [Inject] IHiddenTomConditionRepositorySetter hiddenTomConditionRepository;
        [Inject] ISushiCoinMultiplierSettings sushiCoinMultiplierSettings;
        [Inject] IStageRewardItemUnlocker stageRewardUnlocker;
        [Inject] ITutorialUnlocker tutorialUnlocker;
        [Inject] IAchievementContentsUnlocker achievementUnlocker;
        [Inject] IMissionDataRepository missionDataRepository;
        [Inject] IMissionConditionGetter missionConditionRepository;
        [Inject] ISystemOptionSettings systemOptionSettings;

        readonly Subject<Unit> onPopExitScoreView = new Subject<Unit>();
        readonly Subject<Unit> onPopExitMultiPlayScoreView = new Subject<Unit>();

        /// <summary>
        /// Each read makes a new task that finishes on the next signal. The subject keeps no value,
        /// so a caller must await before PopExitScoreView fires or the signal is missed.
        /// </summary>
        public UniTask<Unit> OnPopExitScoreView => onPopExitScoreView.ToUniTask(useFirstValue: true);
        public UniTask<Unit> OnPopExitMultiPlayScoreView => onPopExitMultiPlayScoreView.ToUniTask(useFirstValue: true);

        public string MainPageContainerKey => mainContainerKeyData.MainPageContainerKey;
        public IResultKeyData ResultKeyData => resultKeyData;
        public bool IsLoadingScene => stageSelectMapModel.IsLoadingScene;
        public IReadOnlyReactiveProperty<int> Score => stageScore.TotalScore;
        public IReadOnlyReactiveProperty<int> SushiCoin => sushiCoinHolder.Count;

        public IPlayerList PlayerList => playerList;
        public IScoreGaugeColorMasterData GaugeColorMasterData => scoreGaugeColorMasterData;
        public ITreasureResultModelSetter TreasureResultModel => treasureResultModel;
        public PlayerInput Input => inputAssigner.GetFirstAssignedInput().Input;

        public void SetIsItemObtained(ItemID itemID)
        {
            itemConditionRepository.SetIsItemObtained(itemID, true);
        }

        public int GetScore(int playerId)
        {
            return stageScore.GetScore(playerId);
        }

        public int GetTotalScore()
        {
            return stageScore.TotalScore.Value;
        }

        public bool IsHiScore()
        {
            var condition = GetCondition();
            // A score equal to the stored best also counts.
            return stageScore.TotalScore.Value >= condition.HighScore;
        }

        public int GetMaxScorePlayerID()
        {
            // Player IDs are the list indices 0 to Count - 1. A strict comparison keeps the lowest
            // ID on ties, and 0 is returned when every score is 0.
            int mostScorePlayerID = 0;
            int maxScore = 0;
            for (var i = 0; i < playerList.Players.Count; i++)
            {
                var score = stageScore.GetScore(i);
                if (score > maxScore)
                {
                    mostScorePlayerID = i;
                    maxScore = score;
                }
            }
            return mostScorePlayerID;
        }

        public int ScoreToRewardCoin(int score)
        {
            var worldScoreMultiplier = sushiCoinMultiplierSettings.GetScoreMultiplier(currentArea.World);
            var difficultyMultiplier = sushiCoinMultiplierSettings.GetCoinMultiplierByDifficulty(systemOptionSettings.Difficulty.Value);
            // With float multipliers, score 12345, world 2 and difficulty 1.5 give 12345 * 2 /
            // 1000 * 1.5 = 37.035, floored to 37.
            return (int)Mathf.Floor(score * worldScoreMultiplier / 1000 * difficultyMultiplier);
        }

        public void AddCoin(int value)
        {
            sushiCoinHolder.Add(value);
        }

        public void PopExitScoreView()
        {
            onPopExitScoreView.OnNext(Unit.Default);
        }

        public void PopExitMultiPlayScoreView()
        {
            onPopExitMultiPlayScoreView.OnNext(Unit.Default);
        }

        public void NotifyFinishResultView()
        {
            // ゲーム進行の解放などを解除したい場合はここにセットしてください
            postIngameEventTrigger.Notify();
        }

        public void SaveStageCondition()
        {
            var condition = GetCondition();

            // The stored high score never decreases.
            var newHighScore = Mathf.Max(stageScore.TotalScore.Value, condition.HighScore);

            condition.SetHighScore(newHighScore);

            // Counts one clear per call, so calling this twice records two clears.
            condition.AddClearCount();

            if (playerList.Players.Where(x => x.Character == PlayerCharacterType.Winda).Any())
            {
                condition.SetIsSucceededWithWinda(true);
            }

            if (ingameHiddenTomCondition.IsFind)
            {
                hiddenTomConditionRepository.SetIsFind(currentArea.World, true);
            }

            // Lazy query: the repository lookups run when the loop below enumerates it.
            var secretMissionIDs = missionDataRepository.GetStageMissions()
                .Where(x => x.IsSecretMission)
                .Select(x => x.ID)
                .Where(id => missionConditionRepository.GetCondition(id).IsSucceed.Value);

            foreach (var id in secretMissionIDs)
            {
                saveDataHolder.GameSave.SetCompletedSecretMissionID(id);
            }

            // Progress and unlocks come after the condition and secret missions are recorded. The
            // secret-mission achievements read the ID list just updated.
            gameProgressUpdater.Update();

            stageRewardUnlocker.Unlock(currentArea.World, currentArea.Stage);
            tutorialUnlocker.Unlock(currentArea.World, currentArea.Stage);
            achievementUnlocker.UnlockStageSuccessAchievements(currentArea.World, currentArea.Stage);
            achievementUnlocker.UnlockSecretMissionAchievements(saveDataHolder.GameSave.CompletedSecretMissionIDs);
            achievementUnlocker.UnlockHiddenTomAchievements();

            // 最後にクリアしたステージを保存
            saveDataHolder.GameSave.SetLastClearedStage(currentArea.World, currentArea.Stage);

            // 記録をディスクに保存
            saveLoadEvent.Save(false);
        }

        /// <summary>
        /// Looks up the record for the current world and stage.
        /// </summary>
        StageCondition GetCondition()
        {
            var world = currentArea.World;
            var stage = currentArea.Stage;
            return stageConditionRepository.GetCondition(world, stage);
        }
    }
}
