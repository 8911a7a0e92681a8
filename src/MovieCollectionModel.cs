/*
 * Exposes the movie collection data and runs the full playback sequence for one movie.
 * PlayMovieSequenceAsync raises IsPlayMovieSequence, stops the BGM, fades out, hides the stage
 * objects and loads the demo scene additively. It then waits for the demo model's stop signal
 * before fading out, unloading the scene, restoring the stage objects and BGM, and lowering the
 * flag. Initialize must run before any sequence so that the stop signal is recorded.
 */
using System.Linq;
using Cysharp.Threading.Tasks;
using UniRx;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.InputSystem;
using Zenject;

namespace Gardador.SBW
{
    public class MovieCollectionModel : IMovieCollectionModelSetter, IMovieCollectionModel, IInitializable, System.IDisposable
    {
        [Inject] private IMainContainerKeyData mainContainerKeyData;
        [Inject] private IMovieMasterData movieMasterData;
        [Inject] private ItemListData itemList;
        [Inject] private IDemoMovieModelSetter demoMovieModel;
        [Inject] private ISkipModelSetter skipModel;
        [Inject] private ISelectedStageModelSetter selectedStageModel;
        [Inject] private IItemListData itemListData;
        [Inject] private IScreenService screenService;


        private readonly ReactiveProperty<bool> isMovieSequencePlaying = new ReactiveProperty<bool>();
        private System.IDisposable disposer;
        /// <summary>
        /// Set by the OnPostStopMovie subscription and cleared at the start of each sequence, so a
        /// stop from an earlier movie does not end a new one at once.
        /// </summary>
        private bool demoMovieModelStop;

        public string MainPageContainerKey => mainContainerKeyData.MainPageContainerKey;
        public IMovieMasterData MovieMasterData => movieMasterData;
        public ItemData[] MovieData
        {
            get
            {
                var items = itemListData.MovieItems;
                return items;
            }
        }
        
        public IReadOnlyReactiveProperty<bool> IsPlayMovieSequence  => isMovieSequencePlaying;

        public ISelectedStageModelSetter SelectedStageModel => selectedStageModel;

        public void Initialize()
        {
            disposer = demoMovieModel.OnPostStopMovie.Subscribe(_ => { demoMovieModelStop = true; });
        }

        public void Dispose()
        {
            disposer.Dispose();
        }

        public void SetPlayerInput(PlayerInput playerInput) 
        {
            skipModel.SetPlayerInput(playerInput);
        }

        /// <summary>
        /// ムービー再生シーケンス
        /// </summary>
        /// <param name="loadSceneReference">シーンのアセットデータ</param>
        /// <param name="sceneName">シーン名</param>
        public async UniTask PlayMovieSequenceAsync(AssetReferenceScene loadSceneReference, string sceneName)
        {
            demoMovieModelStop = false;

            isMovieSequencePlaying.Value = true;
            // The current BGM name is saved before stopping, so the same playlist can resume when
            // the sequence ends.
            var playlistName = BGMPlayer.Instance.BGMName;
            BGMPlayer.Instance.Stop();

            // シーン上のオブジェクトを非アクティブにする
            await screenService.Fade.FadeOutAsync();
            screenService.Loading.Show();
            selectedStageModel.ChangeActiveGameObjects(false);
            // Waits until the stage objects have finished switching before loading the demo scene.
            // The same wait runs again after they are re-enabled.
            await UniTask.WaitWhile(() => selectedStageModel.IsChangeActiveGameObjects);

            // シーンの切り替え
            await demoMovieModel.LoadDemoSceneAsync(loadSceneReference);

            screenService.Loading.Hide();
            await screenService.Fade.FadeInAsync();

            // ムービーの再生待機


            // ムービーが終わったタイミングでPresenterが非同期で生存しているかどうかの判定をいれるため
            // WaitUntilで上手く待機しない。
            await UniTask.WaitWhile(() => !demoMovieModelStop, playerLoopTiming: PlayerLoopTiming.Update);

            // 000_TestSceneに戻る
            await screenService.Fade.FadeOutAsync();
            screenService.Loading.Show();
            // The demo scene is unloaded, which also disables the base scene's blank camera,
            // before the stage objects are reactivated.
            await demoMovieModel.UnloadDemoSceneAsync(sceneName);
            selectedStageModel.ChangeActiveGameObjects(true);
            await UniTask.WaitWhile(() => selectedStageModel.IsChangeActiveGameObjects);
            screenService.Loading.Hide();
            await screenService.Fade.FadeInAsync();
            
            // The flag is lowered only after the fade-in completes, so presenters gated on it stay
            // blocked for the whole sequence.
            isMovieSequencePlaying.Value = false;
            BGMPlayer.Instance.Play(playlistName);
        }

        public MovieItemData FindMovieItemData(ItemID itemId)
        {
            // Returns null with a warning when no movie item has the given ID, so callers must
            // handle null.
            var item = itemList.MovieItems.FirstOrDefault(item => item.ID == itemId);
            if (item == null)
            {
                Debug.LogWarning($"not found ItemId={itemId} in MovieItemData");
            }

            return item;
        }
    }
}
