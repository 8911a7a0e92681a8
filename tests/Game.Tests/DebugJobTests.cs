using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DarkTonic.MasterAudio;
using SRDebugger.Internal;
using SRF.Service;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;
using Zenject;

namespace Gardador.SBW.Tests
{
    /// <summary>
    /// Debug tools in a debug build (the engine stand-in's answer): the debug panel that the debug object's toggle opens, and
    /// its options as the panel calls them.
    /// </summary>
    public class DebugJobTests : SceneTest
    {
        private readonly DiContainer project;

        public DebugJobTests()
        {
            // The engine's start hooks, as the host runs them: SROptions' instance is made before any scene loads.
            RuntimeInitialize.Run(typeof(SROptions).Assembly, RuntimeInitializeLoadType.BeforeSceneLoad);
            RuntimeInitialize.Run(typeof(SROptions).Assembly, RuntimeInitializeLoadType.AfterSceneLoad);
            // The project's item list holds an ability, which the standalone stage scene sets.
            var ability = new AbilityItemData(ItemID.Ability_LifeUp_01, new AbilityItemExcelRow { id = "Ability_LifeUp_01", abilityType = "PrinceOfSteel", parameters = "HP:1" });
            project = Project(StageList(1), Make<ItemListData>(("items", new ItemData[] { ability }), ("abilityItems", new[] { ability })));
            Wiring.NewGame(project);
        }

        // The debug object as a scene holds it, inactive: OutgameDebugCommand with its panel toggle action (F1).
        private static GameObject DebugObject()
        {
            var debug = new GameObject("Debug");
            debug.SetActive(false);
            Set(debug.AddComponent<OutgameDebugCommand>(), ("debugMenuActionProperty", new InputActionProperty(new InputAction("DebugMenu", InputActionType.Button, "<Keyboard>/f1"))));
            return debug;
        }

        // F1 pressed: the panel shows the options container registered with it.
        private static SROptions OpenPanel()
        {
            ActorJobTests.Press(Keyboard.current[Key.F1], 1);
            Frames(1);
            Assert.True(SRDebug.Instance.IsDebugPanelVisible);
            return (SROptions)Assert.Single(SRServiceManager.GetService<InternalOptionsRegistry>().Containers);
        }

        // In a stage, whose StageCommon holds the debug object with IngameDebugCommand, the panel's Score and Stage options add
        // the set score to player 1 and force the clear, which the stage records with that score; F1 again closes the panel.
        [Fact]
        public void TheToggleKeyOpensTheDebugPanelWhoseScoreAndClearOptionsScoreAndClearTheStage()
        {
            BgmPlayer();
            SceneHolds("StageCommon", scene =>
            {
                var debug = InScene(scene, DebugObject());
                debug.AddComponent<IngameDebugCommand>();
                debug.SetActive(true);
            }, context: false);
            PlayStage(project, StageList(1), ActorJobTests.Nick(), false, _ => { });
            var record = project.Resolve<IStageConditionRepository>().GetCondition(1, 1);

            var options = OpenPanel();
            options.AddScoreValue = 2500;
            options.AddScore();
            options.ForceStageClear();
            Wiring.RunUntil(() => record.ClearCount == 1, 600);

            Assert.Equal(2500, record.HighScore);
            ActorJobTests.Press(Keyboard.current[Key.F1], 1);
            Frames(1);
            Assert.False(SRDebug.Instance.IsDebugPanelVisible);
        }

        // Outside a stage (a scene holding the debug object alone), the panel's Progress options clear and unlock on the map
        // every stage up to the set one, make it the game's progress and save the game.
        [Fact]
        public void TheProgressOptionsClearAndUnlockTheStagesUpToTheSetOneAndSaveIt()
        {
            DebugObject().SetActive(true);
            Wiring.Context<SceneContext>(_ => { });
            Frames(1);

            var options = OpenPanel();
            options.DebugWorldProgress = 1;
            options.DebugStageProgress = 2;
            options.ApplyDebugProgress();
            Wiring.RunUntil(() => !project.Resolve<ISaveLoadEventSetter>().Busying);

            var saved = project.Resolve<ISaveDataHolder>().GameSave;
            Assert.Equal((1, 2), (saved.Progress.World, saved.Progress.Stage));
            Assert.Equal(new[] { 1, 1, 0, 0, 0, 0 }, new[] { (1, 1), (1, 2), (1, 3), (2, 1), (2, 2), (2, 3) }.Select(each => saved.StageConditions.Single(condition => (condition.World, condition.Stage) == each).ClearCount));
            Assert.Equal(new[] { true, true, false }, new[] { 1, 2, 3 }.Select(stage => saved.StageSelectMapUnlockConditions.Single(condition => (condition.World, condition.Stage) == (1, stage)).IsUnlocked));
            Assert.True(File.Exists(Path.Combine(DataPath, "Save", "save00.dat")));
        }

        // The standalone stage scene, opened directly after the project context, holds StageCommon's objects and installers with
        // StandaloneStageTestEnvironment in place of the production one: its settings bind stage 1-1's table and area 1's prefab, and
        // it sets an ability. The stage starts there: player one is made (no pad was claimed) with the ability in slot 0, the progress is the stage
        // list's last stage, and area 1 is made from its prefab under the environment and becomes playable.
        [Fact]
        public void TheStandaloneStageSceneStartsItsStageWithTheSetAbilityAndTheAreaPrefab()
        {
            var table = Make<StageStructureExcelTable>();
            table.Header.Add(new StageHeaderExcelRow { world = 1, stage = 1, timeLimit = 300f });
            var area = AreaParts(Prefabs.Create("Area1"), false);
            var settings = Make<StandaloneStageTestEnvironmentSettings>(("world", 1), ("stage", 1), ("excelTableData", table), ("areaBindings", new[] { Make<AreaPrefabBinding>(("areaNumber", 1), ("prefab", area.GetComponent<AreaObject>())) }));
            PlayerPrefab = ActorJobTests.Nick();
            StageCommon("StandaloneStageTest", context => Set(Fill(context.AddComponent<StandaloneStageTestEnvironment>(), settings), ("abilities", new[] { ItemID.Ability_LifeUp_01 })));
            SceneHolds("StandaloneStageTest", Floor, context: false);

            SceneManager.LoadScene("StandaloneStageTest");
            Wiring.RunUntil(() => stage != null && stage.Resolve<IGameState>().Current.Value == GameState.Playing, 300);

            var player = (Player)stage.Resolve<IPlayerList>().Players.Single();
            Assert.Equal(ItemID.Ability_LifeUp_01, player.AbilitySlot.Slots[0].ID);
            var progress = project.Resolve<IGameProgressHolder>().Progress;
            Assert.Equal((2, 3), (progress.World, progress.Stage));
            var current = stage.Resolve<ICurrentAreaObject>().Current;
            Assert.Equal(stage.Resolve<SceneContext>().transform, ((AreaObject)current).transform.parent);
        }

        // The standalone area scene, opened directly after the project context, holds StageCommon's objects and installers with
        // StandaloneAreaTestEnvironment in place of the production one (its loader loads no scene), the snowball spawner that enemies
        // use, and the area itself: its root with its AreaObject parts and a standalone enemy spawn point holding the enemy prefab, woken
        // after its SceneContext has injected them, and a floor. The stage plays that area: player one is made, the progress is the stage
        // list's last stage, the scene's area is the current one, and the spawn point, with too few enemies about, spawns its enemy.
        [Fact]
        public void TheStandaloneAreaScenePlaysTheAreaInItAndItsSpawnPointSpawnsItsEnemy()
        {
            GameObject area = null;
            SceneHolds("StandaloneAreaTest", scene =>
            {
                InScene(scene, Bound(typeof(SnowBallSpawner)));
                area = InScene(scene, new GameObject("Area"));
                area.SetActive(false);
                AreaParts(area, false);
                var point = new GameObject("SpawnPoint").AddComponent<StandaloneEnemySpawnPoint>();
                point.transform.SetParent(area.transform);
                point.transform.position = new Vector3(0f, 0f, 6f);
                Set(point, ("spawnObject", Make<EnemySpawnObject>(("enemyBehaviourPrefab", ActorJobTests.EnemyPrefab().GetComponent<EnemyBehaviour>()))), ("triggers", new TriggerEventObserver[0]));
            }, context: false);
            PlayerPrefab = ActorJobTests.Nick();
            StageCommon("StandaloneAreaTest", context => context.AddComponent<StandaloneAreaTestEnvironment>());
            SceneHolds("StandaloneAreaTest", scene =>
            {
                Floor(scene);
                area.SetActive(true);
            }, context: false);

            SceneManager.LoadScene("StandaloneAreaTest");
            Wiring.RunUntil(() => stage != null && stage.Resolve<IGameState>().Current.Value == GameState.Playing, 300);

            Assert.IsType<Player>(stage.Resolve<IPlayerList>().Players.Single());
            var progress = project.Resolve<IGameProgressHolder>().Progress;
            Assert.Equal((2, 3), (progress.World, progress.Stage));
            Assert.Same(area.GetComponent<AreaObject>(), stage.Resolve<ICurrentAreaObject>().Current);
            var enemies = stage.Resolve<IEnemyList>();
            Wiring.RunUntil(() => enemies.EnemyCount.Value == 1, 300);
            var enemy = enemies.List.Single();
            Assert.True(enemy.gameObject.activeInHierarchy);
            Assert.InRange(new Vector2(enemy.transform.position.x, enemy.transform.position.z - 6f).magnitude, 0f, 0.75f);
        }

        // The scenario-cut viewer scene as its file holds it: its SceneContext with ScenarioCutSignalInstaller, the cut table (cut 1 of
        // two lines, listed out of order, and cut 3 of one), the selector and the player with its hidden text, the two bound by ZenjectBinding.
        // Once the table has loaded the selector draws its cut numbers and no other; cut 1 shows its first line's speaker, voice and text,
        // plays that voice and hides the selector's buttons; Next shows line 2, the first voice stopped; Next again ends the cut.
        [Fact]
        public void TheScenarioCutViewerPlaysTheClickedCutLineByLine()
        {
            LocalizationSettings.StringDatabase.StandInAdd("ja", "Scenario", "Line1", "おはよう");
            LocalizationSettings.StringDatabase.StandInAdd("ja", "Scenario", "Line2", "またね");
            var entryType = typeof(ScenarioCutTable).GetNestedType("Entry", System.Reflection.BindingFlags.NonPublic);
            var entries = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(entryType));
            foreach (var (key, speaker, cut, sort) in new[] { ("Line2", "Tom", 1, 2), ("Line1", "Nick", 1, 1), ("Line3", "Nick", 3, 1) })
            {
                entries.Add(Set(Activator.CreateInstance(entryType, true), ("key", key), ("speaker", speaker), ("voice", key + "_voice"), ("cutNumber", cut), ("sortNumber", sort)));
            }
            GameObject text = null;
            SceneHolds("ScenarioCut", scene =>
            {
                var table = Set(InScene(scene, new GameObject("Table")).AddComponent<ScenarioCutTable>(), ("stringTable", new LocalizedStringTable("Scenario")), ("entries", entries));
                var selector = InScene(scene, Bound(typeof(ScenarioCutNumberSelector)));
                Set(selector.GetComponent<ScenarioCutNumberSelector>(), ("scenarioCutTable", table));
                var player = InScene(scene, Bound(typeof(ScenarioCutPlayer)));
                text = Wiring.Part(player, "Text", typeof(TextMeshProUGUI), typeof(LocalizeString));
                text.SetActive(false);
                Set(player.GetComponent<ScenarioCutPlayer>(), ("localizeString", text.GetComponent<LocalizeString>()));
                selector.SetActive(true);
                player.SetActive(true);
            }, context => context.AddComponent<ScenarioCutSignalInstaller>());
            SceneManager.LoadScene("ScenarioCut");
            Frames(3);
            Assert.Equal(new[] { "1", "3" }, Imgui.Buttons);

            Imgui.Click("1");
            Frames(2);
            var first = Assert.Single(MasterAudio.PlayedSounds);
            Assert.Equal(("Line1_voice", true), (first.SoundGroupName, first.IsPlaying));
            Assert.Equal(new[] { "Nick", "Line1_voice", "Next" }, Imgui.Labels.Concat(Imgui.Buttons));
            Assert.Equal("おはよう", text.GetComponent<TextMeshProUGUI>().text);

            Imgui.Click("Next");
            Frames(1);
            Assert.Equal(("Line2_voice", false), (MasterAudio.PlayedSounds[1].SoundGroupName, first.IsPlaying));
            Assert.Equal("またね", text.GetComponent<TextMeshProUGUI>().text);

            Imgui.Click("Next");
            Frames(2);
            Assert.Equal((false, false), (text.activeSelf, MasterAudio.PlayedSounds[1].IsPlaying));
            Assert.Equal(new[] { "1", "3" }, Imgui.Buttons);
        }
    }
}
