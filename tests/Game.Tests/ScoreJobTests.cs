using System;
using System.Collections.Generic;
using System.IO;
using Gardador;
using UniRx;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using Zenject;

namespace Gardador.SBW.Tests
{
    /// <summary>
    /// Score and combo (J15), the stage record kept at clear (J21) and the continue cost (J29), through the
    /// program's own classes bound as its installers bind them.
    /// </summary>
    public class ScoreJobTests : EngineTest
    {
        public ScoreJobTests()
        {
            // SavefileService keeps its folder for the whole process; each test has its own persistentDataPath.
            SavefileService.initialized = false;
        }

        private sealed class Player : IPlayerID
        {
            public Player(int id) => ID = id;

            public int ID { get; }
        }

        private sealed class PopUps : IFieldScorePopUpper
        {
            public readonly List<(Vector3 Position, int Score, int PlayerID)> Shown = new List<(Vector3, int, int)>();

            public void PopUp(Vector3 worldPosition, int score, int playerID) => Shown.Add((worldPosition, score, playerID));
        }

        // Unlocks and progress that follow a clear belong to other jobs; here they do nothing.
        private sealed class NoUnlocks : IAchievementContentsUnlocker, IGameProgressUpdater, IStageRewardItemUnlocker, ITutorialUnlocker
        {
            public void UnlockStageSuccessAchievements(int world, int stage) { }
            public void UnlockGetItemAchievements(ItemID itemID) { }
            public void UnlockEquipAbilityAchievements() { }
            public void UnlockSecretMissionAchievements(IEnumerable<string> completedSecretMissions) { }
            public void UnlockComboAchievements(int comboCount) { }
            public void UnlockSnowballWrapAchievement(int wrapCount) { }
            public void UnlockHiddenTomAchievements() { }
            public void Update() { }
            public bool TryGetDemoMovieItem(int world, int stage, out ItemID itemID)
            {
                itemID = default;
                return false;
            }
            public void Unlock(int world, int stage) { }
            public void Unlock(ItemID item) { }
        }

        // The score services as IngameSettingsInstaller binds them; DeathPenalty has its own defeat score.
        private static DiContainer ScoreScene(PopUps popUps, int deathPenaltyScore)
        {
            var comboSettings = ScriptableObject.CreateInstance<HitComboSettings>();
            Serialized.Set(comboSettings, "duration", 10f);
            Serialized.Set(comboSettings, "specificComboCountForJignle", 10);
            var specific = new EnemyDefeatScore();
            Serialized.Set(specific, "id", EnemyID.DeathPenalty);
            Serialized.Set(specific, "score", deathPenaltyScore);
            var scoreSettings = ScriptableObject.CreateInstance<StageScoreSettings>();
            Serialized.Set(scoreSettings, "specificEnemyDefeatScores", new[] { specific });
            return Wiring.Context<SceneContext>(container =>
            {
                container.BindInterfacesTo<NoUnlocks>().AsSingle().NonLazy();
                container.BindInterfacesTo<PopUps>().FromInstance(popUps).AsSingle().NonLazy();
                container.BindInterfacesAndSelfTo<HitCombo>().AsSingle().NonLazy();
                container.BindInterfacesAndSelfTo<HitComboSettings>().FromInstance(comboSettings).AsSingle().NonLazy();
                container.BindInterfacesAndSelfTo<StageScore>().AsSingle().NonLazy();
                container.BindInterfacesAndSelfTo<StageScoreSettings>().FromInstance(scoreSettings).AsSingle().NonLazy();
                container.BindInterfacesAndSelfTo<StageContinueEvent>().AsSingle().NonLazy();
                container.BindInterfacesAndSelfTo<AreaSequenceEvent>().AsSingle().NonLazy();
                container.BindInterfacesAndSelfTo<DefeatEnemyEvent>().AsSingle().NonLazy();
                container.BindInterfacesAndSelfTo<HitComboUpdater>().AsSingle().NonLazy();
                container.BindInterfacesAndSelfTo<StageScoreUpdater>().AsSingle().NonLazy();
                container.BindInterfacesAndSelfTo<StageScoreEvent>().AsSingle().NonLazy();
            });
        }

        // The project services of the save path (as ProjectInstaller binds them), then a stage scene at the
        // given world, stage and area holding the result and game-over models as IngameUIInstaller binds them.
        private static DiContainer StageScene(int world, int stage, int area)
        {
            var stageListData = ScriptableObject.CreateInstance<StageListData>();
            Serialized.Set(stageListData, "lastWorld", 3);
            Serialized.Set(stageListData, "stageCountPerWorld", 7);
            Serialized.Set(stageListData, "stageStructureDatas", new StageStructure[0]);
            var startSetting = ScriptableObject.CreateInstance<GameSaveDataStartSetting>();
            var screenService = Wiring.ScreenServicePrefab();
            var systemOption = Wiring.SystemOptionPrefab();
            new GameObject("ElapsedTimeManager").AddComponent<ElapsedTimeManager>();
            var project = Wiring.Context<ProjectContext>(container =>
            {
                container.BindInterfacesAndSelfTo<StageListSettings>().FromInstance(new StageListSettings(stageListData)).AsSingle().NonLazy();
                container.BindInterfacesAndSelfTo<SystemOptionSettings>().FromComponentsInNewPrefab(systemOption).AsSingle().NonLazy();
                container.BindInterfacesAndSelfTo<SushiCoinHolder>().AsSingle().NonLazy();
                container.BindInterfacesAndSelfTo<StageConditionRepository>().AsSingle().NonLazy();
                container.BindInterfacesAndSelfTo<HiddenTomConditionRepository>().AsSingle().NonLazy();
                container.BindInterfacesTo<GameSaveDataStartSetting>().FromInstance(startSetting).AsSingle().NonLazy();
                container.BindInterfacesAndSelfTo<SaveDataHolder>().AsSingle().NonLazy();
                container.BindInterfacesAndSelfTo<SaveLoadEvent>().AsSingle().NonLazy();
                container.BindInterfacesAndSelfTo<ScreenService>().FromComponentInNewPrefab(screenService).AsSingle().NonLazy();
                container.BindInterfacesTo<VoiceLocalizeSettings>().AsSingle().NonLazy();
                container.BindInterfacesAndSelfTo<SelectedStageModel>().AsSingle().NonLazy();
                // Scene loading is not used by what is under test.
                container.Bind<IGameFlowService>().FromInstance(null);
            });
            var continueCosts = ScriptableObject.CreateInstance<ContinueCoinAmountSettings>();
            Serialized.Set(continueCosts, "continueCoinAmounts", new[] { ContinueCost(1, 1, 2, 3), ContinueCost(2, 5, 10, 20) });
            // The stage is chosen as the stage-select map does before the stage scene loads.
            project.Resolve<ISelectedStageModelSetter>().SelectedStage(world, stage);
            var scene = Wiring.Context<SceneContext>(container =>
            {
                container.BindInterfacesTo<NoUnlocks>().AsSingle().NonLazy();
                container.BindInterfacesAndSelfTo<CurrentArea>().AsSingle().NonLazy();
                container.Bind<IStageListData>().FromInstance(stageListData).AsSingle();
                container.BindInterfacesAndSelfTo<StageScore>().AsSingle().NonLazy();
                container.BindInterfacesAndSelfTo<PlayerList>().AsSingle().NonLazy();
                container.BindInterfacesAndSelfTo<IngameHiddenTomCondition>().AsSingle().NonLazy();
                container.BindInterfacesAndSelfTo<MissionDataRepository>().AsSingle().NonLazy();
                container.BindInterfacesAndSelfTo<MissionConditionRepository>().AsSingle().NonLazy();
                container.BindInterfacesAndSelfTo<PostIngameEvent>().AsSingle().NonLazy();
                container.BindInterfacesAndSelfTo<StageContinueEvent>().AsSingle().NonLazy();
                container.BindInterfacesAndSelfTo<ContinueCoinAmountSettings>().FromInstance(continueCosts).AsSingle().NonLazy();
                container.Bind<IGameOverButtonsData>().WithId("Continue").FromInstance(ScriptableObject.CreateInstance<GameOverButtonsData>());
                container.Bind<IGameOverButtonsData>().WithId("Retry").FromInstance(ScriptableObject.CreateInstance<GameOverButtonsData>());
                // Pages, keys, input and the coin multiplier are not used by what is under test.
                container.Bind<IMainContainerKeyData>().FromInstance(null);
                container.Bind<IScoreGaugeColorMasterData>().FromInstance(null);
                container.Bind<IResultKeyData>().FromInstance(null);
                container.Bind<IGameOverKeyData>().FromInstance(null);
                container.Bind<ITreasureResultModelSetter>().FromInstance(null);
                container.Bind<IStageSelectMapModelSetter>().FromInstance(null);
                container.Bind<IItemConditionRepository>().FromInstance(null);
                container.Bind<IPlayerInputAssigner>().FromInstance(null);
                container.Bind<ISushiCoinMultiplierSettings>().FromInstance(null);
                container.BindInterfacesAndSelfTo<ResultModel>().AsSingle().NonLazy();
                container.BindInterfacesAndSelfTo<GameOverModel>().AsSingle().NonLazy();
            });
            // The area as the area sequence sets it; the save service started as BootLoader does.
            scene.Resolve<ICurrentAreaSetter>().SetArea(area);
            Wiring.NewGame(scene);
            return scene;
        }

        private static ContinueCoinAmount ContinueCost(int world, int easy, int normal, int hard)
        {
            var cost = new ContinueCoinAmount();
            Serialized.Set(cost, "world", world);
            Serialized.Set(cost, "requiredAmountEasy", easy);
            Serialized.Set(cost, "requiredAmountNormal", normal);
            Serialized.Set(cost, "requiredAmountHard", hard);
            return cost;
        }

        // The save is written on a worker task that posts back to the loop.
        private static void FinishSave(ISaveLoadEventSetter saveLoadEvent) => Wiring.RunUntil(() => !saveLoadEvent.Busying);

        [Fact]
        public void DefeatsAndPickupsScoreForTheirPlayerWithComboAndKickBonusesAndTheShownTotalCountsUp()
        {
            var popUps = new PopUps();
            var scene = ScoreScene(popUps, 500);
            var score = scene.Resolve<IStageScore>();
            var defeats = scene.Resolve<DefeatEnemyEvent>();
            var combo = scene.Resolve<IHitComboUpdater>();
            var ballObject = new GameObject("SnowBall");
            ballObject.SetActive(false);
            var ball = ballObject.AddComponent<SnowBall>();
            Serialized.Set(ball, "conditionContainer", ballObject.AddComponent<SnowBallConditionContainer>());
            for (var kick = 0; kick < 3; kick++)
            {
                ball.Condition.AddKickedCount();
            }
            var at = new Vector3(1f, 2f, 3f);

            combo.AddCombo();
            combo.AddCombo();
            // 500 for the enemy, 100 per combo hit, 500 x 2 extra kicks x 10 for the ball.
            defeats.Notify(new DefeatEnemyContents(new Player(0), EnemyID.DeathPenalty, new BallDetectDamage(ball, 1f, Vector3.zero, DamageLayer.Enemy), at));
            defeats.Notify(new DefeatEnemyContents(new Player(1), EnemyID.None, new Damage(1f), at));
            defeats.Notify(new DefeatEnemyContents(null, EnemyID.None, new Damage(1f), at));
            scene.Resolve<IScoreItemGetEventTrigger>().NotifyGetScoreItem(new GetScoreItemContents(new Player(1), 50, at));

            Assert.Equal((10700, 350, 11050), (score.GetScore(0), score.GetScore(1), score.TotalScore.Value));
            Assert.Equal(new[] { (at, 10700, 0), (at, 300, 1), (at, 50, 1) }, popUps.Shown);
            Frames(60);
            Assert.InRange(score.CountUpTotalScore.Value, 1, 11049);
            Frames(65);
            Assert.Equal(11050, score.CountUpTotalScore.Value);
        }

        [Fact]
        public void ADefeatWorthMoreThanTheMaximumScoresTheMaximumAndNeitherThePlayerNorTheTotalGoesPastIt()
        {
            var popUps = new PopUps();
            var scene = ScoreScene(popUps, 150000000);
            var score = scene.Resolve<IStageScore>();
            var pickups = scene.Resolve<IScoreItemGetEventTrigger>();

            scene.Resolve<DefeatEnemyEvent>().Notify(new DefeatEnemyContents(new Player(0), EnemyID.DeathPenalty, new Damage(1f), Vector3.zero));
            pickups.NotifyGetScoreItem(new GetScoreItemContents(new Player(0), 50, Vector3.zero));
            pickups.NotifyGetScoreItem(new GetScoreItemContents(new Player(1), 50, Vector3.zero));

            Assert.Equal(StageScore.ScoreMax, popUps.Shown[0].Score);
            Assert.Equal((StageScore.ScoreMax, 50, StageScore.ScoreMax), (score.GetScore(0), score.GetScore(1), score.TotalScore.Value));
        }

        [Fact]
        public void OnlyAnAreaStartAfterAContinueClearsTheScore()
        {
            var scene = ScoreScene(new PopUps(), 500);
            var score = scene.Resolve<IStageScore>();
            var areaEvent = scene.Resolve<AreaSequenceEvent>();
            scene.Resolve<IScoreItemGetEventTrigger>().NotifyGetScoreItem(new GetScoreItemContents(new Player(0), 800, Vector3.zero));
            Frames(30);

            areaEvent.NotifyAreaStarted();
            Assert.Equal(800, score.TotalScore.Value);

            scene.Resolve<StageContinueEvent>().SetIsContinue(true);
            areaEvent.NotifyAreaStarted();
            Assert.Equal((0, 0, 0), (score.GetScore(0), score.TotalScore.Value, score.CountUpTotalScore.Value));
            Frames(150);
            Assert.Equal(0, score.CountUpTotalScore.Value);
        }

        [Fact]
        public void AClearKeepsTheTotalAsTheStageHighScoreCountsTheClearAndSavesTheRecord()
        {
            var scene = StageScene(1, 2, 3);
            var score = scene.Resolve<IStageScoreSetter>();
            var result = scene.Resolve<IResultModelSetter>();
            score.AddScore(0, 3000);
            score.AddScore(1, 1500);

            Assert.True(result.IsHiScore());
            result.SaveStageCondition();

            var record = scene.Resolve<IStageConditionRepository>().GetCondition(1, 2);
            Assert.Equal((4500, 1, true), (record.HighScore, record.ClearCount, record.IsFirstClear));
            var saved = scene.Resolve<ISaveDataHolder>().GameSave;
            Assert.Contains(saved.StageConditions, each => each.World == 1 && each.Stage == 2 && each.HighScore == 4500 && each.ClearCount == 1);
            Assert.Equal((1, 2), saved.GetLastClearedStage());
            FinishSave(scene.Resolve<ISaveLoadEventSetter>());
            Assert.True(File.Exists(Path.Combine(DataPath, "Save", "save00.dat")));
        }

        [Fact]
        public void ALowerScoreOnALaterClearLeavesTheHighScore()
        {
            var scene = StageScene(1, 2, 1);
            // An earlier clear, as loading the save leaves it.
            var record = scene.Resolve<IStageConditionRepository>().GetCondition(1, 2);
            record.SetHighScore(6000);
            record.SetClearCount(1);
            var result = scene.Resolve<IResultModelSetter>();
            scene.Resolve<IStageScoreSetter>().AddScore(0, 4500);

            Assert.False(result.IsHiScore());
            result.SaveStageCondition();

            Assert.Equal((6000, 2, false), (record.HighScore, record.ClearCount, record.IsFirstClear));
            FinishSave(scene.Resolve<ISaveLoadEventSetter>());
        }

        [Fact]
        public void AContinuePaysTheWorldsCostForTheDifficultyFromTheCoinsAndSavesWhatIsLeft()
        {
            var scene = StageScene(2, 3, 1);
            scene.Resolve<SystemOptionSettings>().SetDifficulty(DifficultyType.Hard);
            var coins = scene.Resolve<SushiCoinHolder>();
            coins.Set(100);
            var gameOver = scene.Resolve<IGameOverModelSetter>();
            var continued = 0;
            scene.Resolve<IStageContinueEvent>().OnRecieved.Subscribe(_ => continued++);

            Assert.Equal(20, gameOver.GetRequiredContinueCoinAmount());
            Assert.True(gameOver.CanContinue());
            gameOver.Continue();

            Assert.Equal((80, 1), (coins.Count.Value, continued));
            Assert.Equal(80, scene.Resolve<ISaveDataHolder>().GameSave.SushiCoinCount);
            FinishSave(scene.Resolve<ISaveLoadEventSetter>());
        }

        [Theory]
        [InlineData(DifficultyType.Easy, 2, 3, 1, 4, 5, false)]
        [InlineData(DifficultyType.Normal, 2, 3, 1, 10, 10, true)]
        [InlineData(DifficultyType.Hard, 3, 3, 1, 0, 0, true)]
        [InlineData(DifficultyType.Hard, 2, 7, 1, 0, 0, true)]
        [InlineData(DifficultyType.Hard, 2, 7, 2, 19, 20, false)]
        public void AContinueIsAllowedOnlyWhenTheCoinsCoverTheCostOfTheWorldDifficultyAndStage(DifficultyType difficulty, int world, int stage, int area, int held, int cost, bool allowed)
        {
            var scene = StageScene(world, stage, area);
            scene.Resolve<SystemOptionSettings>().SetDifficulty(difficulty);
            scene.Resolve<SushiCoinHolder>().Set(held);
            var gameOver = scene.Resolve<IGameOverModelSetter>();

            Assert.Equal((cost, allowed), (gameOver.GetRequiredContinueCoinAmount(), gameOver.CanContinue()));
        }
    }
}
