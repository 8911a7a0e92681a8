/*
 * Replaces the additive stage select map scene for a world. It fades out, shows the loading screen
 * for that world, waits for page transitions to settle, unloads the additive scenes and unused
 * assets, then loads the map scene additively and hides the stage select map UI.
 * FinishedAddtiveScenes is an empty hook that subclasses can override.
 */
using System.Linq;
using System.Threading;
using UnityEngine;
using Zenject;
using Cysharp.Threading.Tasks;
using UnityScreenNavigator.Runtime.Core.Page;
 using UnityEngine.SceneManagement;
 using Object = UnityEngine.Object;

 namespace Gardador.SBW
{
    public class StageSelectMapModel : IStageSelectMapModelSetter, IStageSelectMapModel
    {
        [Inject] private MainContainerKeyData mainContainerKeyData;
        [Inject] private IGameFlowService gameFlowService;
        [Inject] private IScreenService screenService;
        [Inject] private IWorldMasterData worldMasterData;
        [Inject] private ISelectedStageModelSetter selectedStageModel;

        private bool isLoadingScene;

        public IWorldMasterData WorldMasterData => worldMasterData;
        public bool IsLoadingScene => isLoadingScene;

        public async UniTask LoadStageSelectMapSceneAsync(int worldNumber, CancellationToken cancellationToken = default)
        {
            // The key is looked up with worldNumber - 1, so world 3 uses key 2.
            var unloadSceneName = worldMasterData.FindStageSelectMapKey(worldNumber - 1);
            // Returns early on an empty key, or while another load is running. In this model
            // isLoadingScene is cleared when the load ends, so it allows one load at a time.
            if (unloadSceneName == string.Empty || isLoadingScene) { return; }

            // The finally block clears the flag even when the load is cancelled or throws.
            isLoadingScene = true;
            try {

            // The cancellation token is passed only to the fade-out.
            await screenService.Fade.FadeOutAsync(cancellationToken);
            screenService.Loading.ScreenSetter.SetWorld(worldNumber);
            screenService.Loading.Show();

            await WaitForScreenTransitionToFinish();
            // The hook runs after transitions settle and before the additive scenes are unloaded.
            FinishedAddtiveScenes();
            LoadingFaster.Enable();

            await gameFlowService.UnloadAddtiveScenesAsync();
            await Resources.UnloadUnusedAssets();

            await gameFlowService.LoadSceneAsync<IGameFlowScene>(unloadSceneName, LoadSceneMode.Additive);
            LoadingFaster.Disable();
            selectedStageModel.ShowStageSelectMapUI(false);
            } finally { isLoadingScene = false; }
        }

        /// <summary>
        /// Does nothing by default.
        /// </summary>
        protected virtual void FinishedAddtiveScenes()
        {
        }

        // ダブルフェード対策で画面遷移が完了するまで待つ
        private async UniTask WaitForScreenTransitionToFinish()
        {
            var pageContainers = (PageContainer[])null;
            var pageContainer = PageContainer.Find(mainContainerKeyData.MainPageContainerKey);
            // With no main container, or no pages in it, there is nothing to wait for.
            if (pageContainer != null && pageContainer.Pages.Count > 0)
            {
                // The top page is popped without animation before waiting.
                await pageContainer.Pop(false);
                pageContainers = pageContainer.GetComponentsInChildren<PageContainer>(true);

                // Nested containers, inactive ones included, are polled until none is in
                // transition.
                await new WaitWhile(() =>
                {
                    return pageContainers != null && pageContainers.Any(x => x.IsInTransition);
                });
            }
        }
    }
}
