using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.UI;
using UnityEngine.StandIn;
using UnityEngine.UI;
using UnityScreenNavigator.Runtime.Core.Page;
using Xunit;
using Zenject;

namespace Gardador.SBW.Tests
{
    /// <summary>
    /// Score and combo, the stage record kept at clear and a continue on a stage started as the game starts it,
    /// driven by the pad's player; the score formula and the continue cost as rules.
    /// </summary>
    public class ScoreJobTests : SceneTest
    {
        private readonly StageListData stageList = StageList(1);
        private readonly DiContainer project;

        public ScoreJobTests()
        {
            // The green tea prize's item data, whose prefab the stage finds at its address.
            var tea = new FieldItemData(ItemID.Score_GreenTea, FieldItemType.PowerUp, 0);
            project = Project(stageList, Make<ItemListData>(("items", new ItemData[] { tea }), ("fieldItems", new[] { tea })));
        }

        // The stage's score settings as their asset holds them: no enemy with its own score, so each scores the base 100.
        private static StageScoreSettings ScoreSettings() => Make<StageScoreSettings>(("specificEnemyDefeatScores", new EnemyDefeatScore[0]));

        // The stage played with an enemy ahead of the player (on Hard, where two ice hits kill it before it freezes), who shoots it
        // dead; with a damage given, another enemy, of that damage, stands 8 behind him, facing him.
        private void ShootTheEnemyAhead(bool bossArea, float? behind, params ScriptableObject[] assets)
        {
            project.Resolve<ISystemOptionSettings>().SetDifficulty(DifficultyType.Hard);
            PlayStage(project, stageList, ActorJobTests.Nick(), bossArea, scene =>
            {
                var enemies = ActorJobTests.EnemyIn(scene, new Vector3(0f, 0.5f, 6f));
                if (behind != null)
                {
                    Object.Instantiate(ActorJobTests.EnemyPrefab(behind.Value), new Vector3(0f, 0.5f, -8f), Quaternion.identity, enemies);
                }
            }, assets.Append(ActorJobTests.NoMelting()).Append(ScoreSettings()).ToArray());
            for (var hit = 0; hit < 2; hit++)
            {
                ActorJobTests.Press(Gamepad.current.rightTrigger, 2);
                Frames(30);
            }
        }

        // An enemy shot dead scores for the player who shot it, a prize he walks onto adds its score, each shows its pop-up,
        // and the shown total counts up to the stage's total, which the score HUD shows.
        [Fact]
        public void AShotDefeatAndAPrizeWalkedOntoScoreForThePlayerWithTheirPopUpsAndTheShownTotalCountsUp()
        {
            var prefab = Prefabs.Create("GreenTea", typeof(ZenAutoInjecter), typeof(Rigidbody), typeof(SphereCollider), typeof(Prize));
            prefab.tag = "Item";
            prefab.GetComponent<Rigidbody>().isKinematic = true;
            prefab.GetComponent<SphereCollider>().isTrigger = true;
            Set(prefab.GetComponent<Prize>(), ("getTrigger", prefab.GetComponent<SphereCollider>()));
            var prizes = Make<PrizeSettings>(("greenTeaData", Make<PrizeGreenTeaData>(("itemID", ItemID.Score_GreenTea), ("score", 50))));
            var prefabs = Make<FieldItemPrefabListData>(("prefabDatas", new[] { Set(new FieldItemPrefabData(), ("id", ItemID.Score_GreenTea), ("prefab", new AssetReferenceGameObject("GreenTea"))) }));
            ShootTheEnemyAhead(false, null, prizes, prefabs);
            var score = stage.Resolve<IStageScore>();
            Assert.Equal(100, score.GetScore(0));

            // The prize as the stage spawns it, behind the player, who walks back onto it.
            var prize = stage.Resolve<IFieldItemFactory>().CreateItem(ItemID.Score_GreenTea, null);
            prize.gameObject.transform.position = new Vector3(0f, 0f, -3f);
            Gamepad.current.leftStick.StandInSet(new Vector2(0f, -1f));
            Wiring.RunUntil(() => prize.IsGot.Value, 120);
            Gamepad.current.leftStick.StandInSet(Vector2.zero);

            Assert.Equal((150, 150), (score.GetScore(0), score.TotalScore.Value));
            var shown = Object.FindObjectsOfType<IngamePopUpText>(true).Select(each => each.GetComponent<TMPro.TextMeshProUGUI>().text).ToArray();
            Assert.Contains("100", shown);
            Assert.Contains("50", shown);
            Assert.InRange(score.CountUpTotalScore.Value, 1, 149);
            Frames(130);
            Assert.Equal(150, score.CountUpTotalScore.Value);
            Assert.Equal("150", Object.FindObjectOfType<ScorePageView>().GetComponent<TMPro.TextMeshProUGUI>().text);
        }

        // The scoring rule: a defeat scores its enemy's own score, the base per combo hit and, for a ball, the enemy's score times its
        // kicks after the first times ten, up to the maximum; neither a player's score nor the total goes past it.
        [Fact]
        public void ADefeatScoresItsEnemyTheComboAndTheBallsExtraKicksUpToTheMaximumAndNoScoreGoesPastIt()
        {
            var settings = Make<StageScoreSettings>(("specificEnemyDefeatScores", new[] { Make<EnemyDefeatScore>(("id", EnemyID.DeathPenalty), ("score", 500)) }));
            var huge = Make<StageScoreSettings>(("specificEnemyDefeatScores", new[] { Make<EnemyDefeatScore>(("id", EnemyID.DeathPenalty), ("score", 150000000)) }));
            var ballObject = new GameObject("SnowBall");
            ballObject.SetActive(false);
            var ball = ballObject.AddComponent<SnowBall>();
            Set(ball, ("conditionContainer", ballObject.AddComponent<SnowBallConditionContainer>()));
            for (var kick = 0; kick < 3; kick++)
            {
                ball.Condition.AddKickedCount();
            }

            Assert.Equal(10700, settings.CalculateDefeatEnemyScore(EnemyID.DeathPenalty, new BallDetectDamage(ball, 1f, Vector3.zero, DamageLayer.Enemy), 2));
            Assert.Equal(300, settings.CalculateDefeatEnemyScore(EnemyID.None, new Damage(1f), 2));
            Assert.Equal(StageScore.ScoreMax, huge.CalculateDefeatEnemyScore(EnemyID.DeathPenalty, new Damage(1f), 0));
            var score = new StageScore();
            score.AddScore(0, StageScore.ScoreMax);
            score.AddScore(0, 50);
            score.AddScore(1, 50);
            Assert.Equal((StageScore.ScoreMax, 50, StageScore.ScoreMax), (score.GetScore(0), score.GetScore(1), score.TotalScore.Value));
        }

        // The boss area's only enemy shot dead clears the stage; the result keeps the score as the high score unless an earlier
        // clear's was higher, counts the clear and saves the record.
        [Theory]
        [InlineData(0, 0, 100, true)]
        [InlineData(1, 6000, 6000, false)]
        public void AClearKeepsAHigherScoreAsTheStageHighScoreCountsTheClearAndSavesTheRecord(int clears, int highScore, int kept, bool firstClear)
        {
            Wiring.NewGame(project);
            // An earlier clear, as loading the save leaves it.
            var record = project.Resolve<IStageConditionRepository>().GetCondition(1, 1);
            record.SetHighScore(highScore);
            record.SetClearCount(clears);
            BgmPlayer();
            ShootTheEnemyAhead(true, null);
            Wiring.RunUntil(() => record.ClearCount > clears, 600);

            Assert.Equal((kept, clears + 1, firstClear), (record.HighScore, record.ClearCount, record.IsFirstClear));
            var saved = project.Resolve<ISaveDataHolder>().GameSave;
            Assert.Contains(saved.StageConditions, each => each.World == 1 && each.Stage == 1 && each.HighScore == kept && each.ClearCount == clears + 1);
            Wiring.RunUntil(() => !project.Resolve<ISaveLoadEventSetter>().Busying);
            Assert.True(File.Exists(Path.Combine(DataPath, "Save", "save00.dat")));
        }

        // The game-over page's menu, its buttons listed by the asset (one prefab for each kind) in a scroll view with its event
        // system, whose input module reads the project's input actions as the page file holds them; and the continue page.
        private void GameOverMenu()
        {
            var button = Wiring.Wire(Prefabs.Create("GameOverButton", typeof(RectTransform), typeof(UIButton), typeof(Image), typeof(LocalizeString), typeof(TMPro.TextMeshProUGUI), typeof(GameOverButton), typeof(GameOverContinueButton)));
            var menu = Page<GameOverMenuPageView, GameOverMenuPresenter>("GameOverMenu", typeof(MultiplayerEventSystem), typeof(InputSystemUIInputModule), typeof(VerticalScrollView), typeof(ScrollRect), typeof(VerticalLayoutGroup));
            menu.GetComponent<ScrollRect>().content = menu.GetComponent<RectTransform>();
            menu.GetComponent<InputSystemUIInputModule>().actionsAsset = InputActionAsset.FromJson(File.ReadAllText(Wiring.InputActions));
            Set(menu.GetComponent<VerticalScrollView>(), ("scrollRect", menu.GetComponent<ScrollRect>()), ("verticalLayoutGroup", menu.GetComponent<VerticalLayoutGroup>()), ("viewCount", 3), ("multiplayerEventSystem", menu.GetComponent<MultiplayerEventSystem>()));
            var prefab = button.GetComponent<GameOverButton>();
            Set(menu, ("verticalScrollView", menu.GetComponent<VerticalScrollView>()), ("gameOverButtonPrefab", prefab), ("gameOverContinueButtonPrefab", prefab), ("gameOverRetryButtonPrefab", prefab));
            var continued = Wiring.Wire(Prefabs.Create("GameContinue", typeof(RectTransform), typeof(ZenAutoInjecter), typeof(GameContinueView), typeof(GameContinuePresenter), typeof(SushiCoinCounterView), typeof(TMPro.TextMeshProUGUI),
                typeof(LeTai.TrueShadow.TrueShadow), typeof(DG.Tweening.DOTweenAnimation)));
            Set(continued.GetComponent<GameContinuePresenter>(), ("countDownTime", 0.5f));
            GameOverPages.AddRange(new[] { menu.gameObject, continued });
        }

        // The player, who shot an enemy, dies of an enemy's hit; on the game-over menu a pad's Submit on Continue pays the
        // world's cost for Hard from the coins held, saves what is left and restarts the area, whose start clears the score.
        [Fact]
        public void ContinueOnTheGameOverMenuPaysTheWorldsCostSavesTheCoinsLeftAndTheRestartedAreaStartsWithoutScore()
        {
            Wiring.NewGame(project);
            project.Resolve<SushiCoinHolder>().Set(100);
            BgmPlayer();
            GameOverMenu();
            var costs = Make<ContinueCoinAmountSettings>(("continueCoinAmounts", new[] { ContinueCost(1, 5, 10, 20) }));
            var shown = new List<GameOverButtonType> { GameOverButtonType.Continue, GameOverButtonType.EscapeTheStage };
            var buttons = Make<GameOverButtonsData>(("showGameOverButtonTypeList", shown), ("gameOverButtonDataList", shown.Select(type => Make<GameOverButtonData>(("type", type), ("labelTextKey", type.ToString()))).ToList()));
            ShootTheEnemyAhead(false, Damage.MaxDamageAmount, costs, buttons);
            var score = stage.Resolve<IStageScore>();
            Assert.Equal(100, score.TotalScore.Value);

            // He walks back toward the enemy behind him till it notices him; it comes on and its hit takes all his life.
            Gamepad.current.leftStick.StandInSet(new Vector2(0f, -1f));
            Frames(30);
            Gamepad.current.leftStick.StandInSet(Vector2.zero);
            Wiring.RunUntil(() => Object.FindObjectOfType<GameOverButton>() != null, 300);
            Frames(10);
            ActorJobTests.Press(Gamepad.current.buttonSouth, 1);
            Wiring.RunUntil(() => stage.Resolve<IGameState>().Current.Value == GameState.Playing, 600);

            Assert.Equal(80, project.Resolve<SushiCoinHolder>().Count.Value);
            Assert.Equal(80, project.Resolve<ISaveDataHolder>().GameSave.SushiCoinCount);
            Assert.Equal((0, 0), (score.TotalScore.Value, score.CountUpTotalScore.Value));
            Assert.Equal(new[] { "InGame(Clone)" }, PageContainer.Find("Main").Pages.Select(each => each.name));
        }

        // The continue rule: a continue costs the coins of the world's row for the difficulty (none without a row, none on a seventh stage's
        // first area, the retry stage) and is allowed when the coins held cover it; GameOverModel as IngameUIInstaller binds it.
        [Theory]
        [InlineData(DifficultyType.Easy, 2, 3, 1, 4, 5, false)]
        [InlineData(DifficultyType.Normal, 2, 3, 1, 10, 10, true)]
        [InlineData(DifficultyType.Hard, 3, 3, 1, 0, 0, true)]
        [InlineData(DifficultyType.Hard, 2, 7, 1, 0, 0, true)]
        [InlineData(DifficultyType.Hard, 2, 7, 2, 19, 20, false)]
        public void AContinueIsAllowedOnlyWhenTheCoinsCoverTheCostOfTheWorldDifficultyAndStage(DifficultyType difficulty, int world, int stage, int area, int held, int cost, bool allowed)
        {
            project.Resolve<ISystemOptionSettings>().SetDifficulty(difficulty);
            project.Resolve<SushiCoinHolder>().Set(held);
            project.Resolve<ISelectedStageModelSetter>().SelectedStage(world, stage);
            var costs = Make<ContinueCoinAmountSettings>(("continueCoinAmounts", new[] { ContinueCost(1, 1, 2, 3), ContinueCost(2, 5, 10, 20) }));
            var scene = Wiring.Context<SceneContext>(container =>
            {
                container.BindInterfacesAndSelfTo<CurrentArea>().AsSingle();
                container.BindInterfacesAndSelfTo<StageContinueEvent>().AsSingle();
                container.BindInterfacesAndSelfTo<ContinueCoinAmountSettings>().FromInstance(costs).AsSingle();
                container.Bind<IGameOverButtonsData>().WithId("Continue").FromInstance(null);
                container.Bind<IGameOverButtonsData>().WithId("Retry").FromInstance(null);
                // Pages and the way back to the map are not used by the rule.
                container.Bind<IMainContainerKeyData>().FromInstance(null);
                container.Bind<IGameOverKeyData>().FromInstance(null);
                container.Bind<IStageSelectMapModelSetter>().FromInstance(null);
                container.BindInterfacesAndSelfTo<GameOverModel>().AsSingle();
            });
            // The area as the area sequence sets it.
            scene.Resolve<ICurrentAreaSetter>().SetArea(area);
            var gameOver = scene.Resolve<IGameOverModelSetter>();

            Assert.Equal((cost, allowed), (gameOver.GetRequiredContinueCoinAmount(), gameOver.CanContinue()));
        }

        private static ContinueCoinAmount ContinueCost(int world, int easy, int normal, int hard) =>
            Make<ContinueCoinAmount>(("world", world), ("requiredAmountEasy", easy), ("requiredAmountNormal", normal), ("requiredAmountHard", hard));
    }
}
