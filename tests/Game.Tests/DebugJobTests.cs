using SRDebugger.Internal;
using SRF.Service;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.StandIn;
using Xunit;

namespace Gardador.SBW.Tests
{
    /// <summary>
    /// Debug tools (J32) in a debug build (the engine stand-in's answer): the debug panel that the debug object's toggle opens, and
    /// its options as the panel calls them.
    /// </summary>
    public class DebugJobTests : SceneTest
    {
        public DebugJobTests()
        {
            // The engine's start hooks, as the host runs them: SROptions' instance is made before any scene loads.
            RuntimeInitialize.Run(typeof(SROptions).Assembly, RuntimeInitializeLoadType.BeforeSceneLoad);
            RuntimeInitialize.Run(typeof(SROptions).Assembly, RuntimeInitializeLoadType.AfterSceneLoad);
        }

        // J32: F1, the toggle action of the debug object that StageCommon holds, opens the debug panel; its Score and Stage options
        // add the set score to player 1 and force the clear, which the stage records with that score; F1 again closes the panel.
        [Fact]
        public void TheToggleKeyOpensTheDebugPanelWhoseScoreAndClearOptionsScoreAndClearTheStage()
        {
            var project = Project(StageList(1));
            Wiring.NewGame(project);
            BgmPlayer();
            SceneHolds("StageCommon", scene =>
            {
                var debug = InScene(scene, new GameObject("Debug"));
                debug.SetActive(false);
                Set(debug.AddComponent<OutgameDebugCommand>(), ("debugMenuActionProperty", new InputActionProperty(new InputAction("DebugMenu", InputActionType.Button, "<Keyboard>/f1"))));
                debug.AddComponent<IngameDebugCommand>();
                debug.SetActive(true);
            }, context: false);
            PlayStage(project, StageList(1), ActorJobTests.Nick(), false, _ => { });
            var record = project.Resolve<IStageConditionRepository>().GetCondition(1, 1);

            ActorJobTests.Press(Keyboard.current[Key.F1], 1);
            Frames(1);
            Assert.True(SRDebug.Instance.IsDebugPanelVisible);
            // The options the panel shows: the container registered with it.
            var options = (SROptions)Assert.Single(SRServiceManager.GetService<InternalOptionsRegistry>().Containers);
            options.AddScoreValue = 2500;
            options.AddScore();
            options.ForceStageClear();
            Wiring.RunUntil(() => record.ClearCount == 1, 600);

            Assert.Equal(2500, record.HighScore);
            ActorJobTests.Press(Keyboard.current[Key.F1], 1);
            Frames(1);
            Assert.False(SRDebug.Instance.IsDebugPanelVisible);
        }
    }
}
