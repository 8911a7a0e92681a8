/*
 * Holds the selected world and stage and loads that stage behind the loading screen. Loading
 * unloads the additive scenes, frees unused assets and loads StageCommon additively. It also works
 * out the next stage to offer from save data, and writes the selection back as the last played
 * stage. Subjects pass map UI show and hide requests and active-state changes on to subscribers.
 */
using Cysharp.Threading.Tasks;
using System;
using UniRx;
using UnityEngine.Playables;
using UnityEngine.SceneManagement;
using Zenject;

namespace Gardador.SBW
{
    public class SelectedStageModel : ISelectedStageModelSetter, ISelectedStageModel
    {
        [Inject]
        private IGameFlowService gameFlowService;

        [Inject]
        private IScreenService screenService;

        [Inject]
        private ISaveDataHolder saveDataHolder;

        [Inject]
        private ISaveLoadEventSetter saveLoadEventSetter;

        [Inject]
        private IStageListSettings stageListSettings;

        private static readonly string StageCommonSceneName = "StageCommon";

        /// <summary>
        /// Both are -1 until SelectedStage is called. The parameterless LoadStageSceneAsync uses
        /// whatever is stored, so calling it first passes -1 to the loading screen.
        /// </summary>
        public int World { get; private set; } = -1;
        public int Stage { get; private set; } = -1;

        private readonly Subject<int> onShowStageSelectMapUI = new();
        public IObservable<int> OnShowStageSelectMapUI
        {
            get { return onShowStageSelectMapUI; }
        }

        private readonly Subject<int> onHideStageSelectMapUI = new();
        public IObservable<int> OnHideStageSelectMapUI
        {
            get { return onHideStageSelectMapUI; }
        }

        private readonly Subject<bool> onChangeActiveGameObjects = new();
        public IObservable<bool> OnChangeActiveGameObjects
        {
            get { return onChangeActiveGameObjects; }
        }

        /// <summary>
        /// A plain settable flag with no notification. ChangeActiveGameObjects does not update it.
        /// </summary>
        public bool IsChangeActiveGameObjects { get; set; } = false;

        public int LastPlayedWorld
        {
            get
            {
                return saveDataHolder.GameSave.GetLastPlayedStage().world;
            }
        }

        public bool IsLoadingScene { get; private set; } = false;

        public bool IsForciblyShowWorldName { get; private set; } = false;

        public bool IsActiveMapObjects { get; private set; } = true;

        public void SelectedStage(int world, int stage)
        {
            World = world;
            Stage = stage;
        }

        public async UniTask LoadStageSceneAsync(int world, int stage)
        {
            SelectedStage(world, stage);
            await LoadSceneAsync();
        }

        public async UniTask LoadStageSceneAsync()
        {
            await LoadSceneAsync();
        }

        /// <summary>
        /// The steps run in order. The loading screen shows the selected world first. The additive
        /// scenes are unloaded before UnloadUnusedAssets, so their assets are no longer referenced
        /// and can be freed. StageCommon is loaded additively last.
        /// </summary>
        private async UniTask LoadSceneAsync()
        {
            IsLoadingScene = true;

            screenService.Loading.ScreenSetter.SetWorld(World);
            screenService.Loading.Show();

            LoadingFaster.Enable();

            await gameFlowService.UnloadAddtiveScenesAsync();

            await UnityEngine.Resources.UnloadUnusedAssets();

            await gameFlowService.LoadSceneAsync<IGameFlowScene>(StageCommonSceneName, LoadSceneMode.Additive);

            IsLoadingScene = false;
        }

        /// <summary>
        /// セーブデータから次に行くべきステージを求める
        /// </summary>
        /// <returns></returns>
        public (int, int) CalculateStageAtSaveData()
        {
            var lastPlayed = saveDataHolder.GameSave.GetLastPlayedStage();
            var lastCleared = saveDataHolder.GameSave.GetLastClearedStage();

            // ステージを選んだことがなければ１－１から始める
            if ( lastPlayed.stage == 0 || lastCleared.stage == 0 )
            {
                // A stage of 0 in either record counts as no progress, even if the other record
                // holds data.
                return (1, 1);
            }

            // 最後に遊んだステージから行くステージを探す
            if ( lastPlayed.world == lastCleared.world &&
                lastPlayed.stage == lastCleared.stage )
            {
                // Progress advances only when the last played stage is also the last cleared one.
                // The next stage is the following stage, or the first stage of the next world
                // after a world's last stage, and it wraps to (1, 1) after the final world.
                if ( lastCleared.stage == stageListSettings.GetLastStage(lastCleared.world) )
                {
                    if ( lastCleared.world == stageListSettings.GetLastWorld() ) // 全クリ
                    {
                        return (1, 1);
                    }

                    // For example, clearing the last stage of world 2, when 2 is not the last
                    // world, returns (3, 1).
                    return (lastCleared.world + 1, 1);
                }

                // For example, played and cleared both at (2, 3), when that is not world 2's last
                // stage, gives (2, 4).
                return (lastCleared.world, lastCleared.stage + 1);
            }

            // When the last played stage differs from the last cleared one, that stage is offered
            // again. For example, played (3, 2) after clearing (3, 1) returns (3, 2).
            return lastPlayed;
        }

        /// <summary>
        /// ステージの先頭画面を表示する
        /// </summary>
        public void ShowStageSelectMapUI(bool isChangeWorld = false)
        {
            // The flag is stored before the event fires, so handlers that read
            // IsForciblyShowWorldName see the new value. It stays set until the next call.
            IsForciblyShowWorldName = isChangeWorld;
            // The int payload is always 0 and carries no information.
            onShowStageSelectMapUI.OnNext(0);
        }

        /// <summary>
        /// ステージの先頭画面を終了する
        /// </summary>
        public void HideStageSelectMapUI()
        {
            // As with showing, the payload is a constant 0.
            onHideStageSelectMapUI.OnNext(0);
        }

        /// <summary>
        /// GameObjectsのActive状態を切り替える
        /// </summary>
        /// <param name="isActive"></param>
        public void ChangeActiveGameObjects(bool isActive)
        {
            onChangeActiveGameObjects.OnNext(isActive);
        }

        /// <summary>
        /// 現在のステージをセーブデータに最後に遊んだステージとして保存
        /// </summary>
        public void SaveAsLastPlayedStage()
        {
            // Writes World and Stage as they are, which is -1 when nothing was selected, then
            // calls Save(false).
            saveDataHolder.GameSave.SetLastPlayedStage(World, Stage);
            saveLoadEventSetter.Save(false);
        }

        /// <summary>
        /// マップオブジェクト群のアクティブ状態を切り替える
        /// </summary>
        /// <param name="isActive"></param>
        public void SetActiveMapObjects(bool isActive)
        {
            // Only records the flag. Unlike ChangeActiveGameObjects, it raises no event, so
            // listeners must read IsActiveMapObjects.
            IsActiveMapObjects = isActive;
        }
    }
}
