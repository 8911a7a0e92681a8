using System.Collections.Generic;
using System.IO;
using System.Linq;
using Gardador;
using UniRx;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.InputSystem;
using UnityEngine.StandIn;
using Xunit;
using Zenject;

namespace Gardador.SBW.Tests
{
    /// <summary>
    /// Score and combo (J15) and the stage record kept at clear (J21) on a stage started as the game starts it, driven by the
    /// pad's player; the continue cost (J29) through GameOverModel's own rules.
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
        // dead.
        private void ShootTheEnemyAhead(bool bossArea, params ScriptableObject[] assets)
        {
            project.Resolve<ISystemOptionSettings>().SetDifficulty(DifficultyType.Hard);
            PlayStage(project, stageList, ActorJobTests.Nick(), bossArea, scene => ActorJobTests.EnemyIn(scene, new Vector3(0f, 0.5f, 6f)), assets.Append(ActorJobTests.NoMelting()).Append(ScoreSettings()).ToArray());
            ActorJobTests.WakeEnemy();
            for (var hit = 0; hit < 2; hit++)
            {
                ActorJobTests.Press(Gamepad.current.rightTrigger, 2);
                Frames(30);
            }
        }

        // J15: an enemy shot dead scores for the player who shot it, a prize he walks onto adds its score, each shows its pop-up,
        // and the shown total counts up to the stage's total.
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
            ShootTheEnemyAhead(false, prizes, prefabs);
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
        }

        // J15's rule: a defeat scores its enemy's own score, the base per combo hit and, for a ball, the enemy's score times its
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

        // J21: the boss area's only enemy shot dead clears the stage; the result keeps the score as the high score unless an earlier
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
            ShootTheEnemyAhead(true);
            Wiring.RunUntil(() => record.ClearCount > clears, 600);

            Assert.Equal((kept, clears + 1, firstClear), (record.HighScore, record.ClearCount, record.IsFirstClear));
            var saved = project.Resolve<ISaveDataHolder>().GameSave;
            Assert.Contains(saved.StageConditions, each => each.World == 1 && each.Stage == 1 && each.HighScore == kept && each.ClearCount == clears + 1);
            Wiring.RunUntil(() => !project.Resolve<ISaveLoadEventSetter>().Busying);
            Assert.True(File.Exists(Path.Combine(DataPath, "Save", "save00.dat")));
        }
    }
}
