/*
 * Debug installer for running one area scene on its own. It swaps in stub stage data and a loader
 * that instantiates nothing. CurrentArea is built over a fresh SelectedStageModel with no stage
 * selected, and it is flagged as standalone.
 */
using Zenject;

namespace Gardador.SBW
{
    public class StandaloneAreaTestEnvironment : MonoInstaller
    {
        [Inject] private IStageListSettings stageListSettings;
        [Inject] private IGameProgressSetter gameProgressSetter;

        public override void InstallBindings()
        {
            var testData = new StandaloneAreaTestData();
            Container.BindInterfacesAndSelfTo<StandaloneAreaTestData>().FromInstance(testData).AsSingle().NonLazy();

            var loader = new StandaloneAreaTestLoader(Container, transform);
            Container.BindInterfacesAndSelfTo<StandaloneAreaTestLoader>().FromInstance(loader).AsSingle().NonLazy();

            var selectedStageModel = new SelectedStageModel();
            var currentArea = new CurrentArea(selectedStageModel);
            currentArea.SetIsStandAlone(true);
            
            Container.BindInterfacesAndSelfTo<CurrentArea>().FromInstance(currentArea).AsSingle().NonLazy();
        }

        private void Awake()
        {
            // StandaloneAreaTestのシーンだけで開始した際、最後に保存されている進行状況を参照する
            var lastWorld = stageListSettings.GetLastWorld();
            // The stage lookup is scoped to the last world, so the world has to be fetched first;
            // the pair is then pushed as the current game progress.
            var lastStage = stageListSettings.GetLastStage(lastWorld);
            gameProgressSetter.SetProgress(lastWorld, lastStage);
        }
    }
}
