using System.IO;
using System.Linq;
using SRDebugger.Internal;
using SRF.Service;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.StandIn;
using Xunit;
using Zenject;

namespace Gardador.SBW.Tests
{
    /// <summary>
    /// Debug tools (J32) in a debug build (the engine stand-in's answer): the debug panel that the debug object's toggle opens, and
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
            project = Project(StageList(1));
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

        // J32: in a stage, whose StageCommon holds the debug object with IngameDebugCommand, the panel's Score and Stage options add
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

        // J32: outside a stage (a scene holding the debug object alone), the panel's Progress options clear and unlock on the map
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
    }
}
