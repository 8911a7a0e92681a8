/*
 * Decides what follows a finished stage. When the post-ingame event fires, it either plays a demo
 * movie for the selected stage or returns straight to the stage select map of the selected world.
 * A movie plays only when the stage rewards a demo movie item other than the opening movie, the
 * stage is on its first clear, and the movie master data has an entry for that item. The movie
 * path runs as a fire-and-forget async chain: demo scene, wait for the movie to stop, optional
 * unlock-item announcement scene, then stage 1 of the next world, wrapping to world 1 after the
 * last, and loading that world's map.
 */
using UnityEngine;
using Zenject;
using UniRx;
using UnityEngine.SceneManagement;
using Cysharp.Threading.Tasks;
using Cysharp.Threading.Tasks.Linq;
using System.Linq;

namespace Gardador.SBW
{
    public class PostIngameSequencer : MonoBehaviour
    {
        [SerializeField] private AssetReferenceScene unlockItemSceneReference;
        [Inject] private IMovieMasterData movieMasterData;
        [Inject] private IPostIngameEvent postIngameEvent;
        [Inject] private IStageSelectMapModelSetter stageSelectMapModel;
        [Inject] private ISelectedStageModelSetter selectedStageModel;
        [Inject] private IDemoMovieModelSetter demoMovieModel;
        [Inject] private IStageRewardItemUnlocker stageRewardUnlocker;
        [Inject] private IStageConditionRepository stageConditionRepository;
        [Inject] private IGameFlowService gameFlowService;
        [Inject] private IItemConditionSettings itemConditionSettings;
        [Inject] private IStageListSettings stageListSettings;

        
        private void Start()
        {
            // イベント転送
            postIngameEvent.OnTriggered
                .TakeUntilDestroy(this)
                .Subscribe(_ =>
                {
                    // デモシーン再生
                    if (!TryPlayDemoScene(selectedStageModel.World,selectedStageModel.Stage))
                    {
                        //　次のステージへ
                        stageSelectMapModel.LoadStageSelectMapSceneAsync(selectedStageModel.World).Forget();
                    }
                });
        }

        // デモシーン再生を試みる
        private bool TryPlayDemoScene(int world, int stage)
        {
            // Each early false return sends the caller down the plain stage select path instead.
            if (!stageRewardUnlocker.TryGetDemoMovieItem(world, stage, out ItemID movieID))
            {
                return false;
            }

            if (movieID == ItemID.Movie_Opening)
            {
                return false;
            }

            if (!stageConditionRepository.GetCondition(world, stage).IsFirstClear)
            {
                return false;
            }


            MovieData movieData = movieMasterData.MovieDataList
                .Where(x => x.ItemId == movieID)
                .FirstOrDefault();

            if (movieData == null)
            {
                return false;
            }

            // UniTask.Action starts the chain without awaiting it, so TryPlayDemoScene returns
            // true at once while the sequence goes on over later frames.
            UniTask.Action(
                async () =>
                {
                    await demoMovieModel.TransitionDemoSceneAsync(movieData.LoadSceneReference);
                    // ToUniTask(true) finishes on the first value, so the chain resumes when the
                    // movie next stops.
                    await demoMovieModel.OnPostStopMovie.ToUniTask(true);

                    if (itemConditionSettings.TryGetUnlockItemData(world, stage, out var unlockItemData) &&
                        unlockItemData.IsAnnounce)
                    {
                        // RuntimeKey is cast to string, so the scene reference must hold a string
                        // key.
                        string unlockItemAsset = (string)unlockItemSceneReference.RuntimeKey;
                        var releaseScene = await gameFlowService.LoadSceneAsync<IUnlockItemScene>(unlockItemAsset, LoadSceneMode.Additive);
                        await releaseScene.OnCompleted.ToUniTask(true);
                    }

                    // 次のステージへ
                    int propWorld = stageListSettings.IsLastWorld(world) ? 1 : stageListSettings.GetNextWorld(world);
                    // The next selection is always stage 1; for example, after the last world it
                    // becomes world 1, stage 1.
                    int propStage = 1;

                    selectedStageModel.SelectedStage(propWorld, propStage);
                    await stageSelectMapModel.LoadStageSelectMapSceneAsync(propWorld);
                }).Invoke();

            return true;
        }
    }
}
