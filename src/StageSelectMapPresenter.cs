/*
 * Drives the stage select map page. Once the map state reaches Playing, it fades in the world name
 * view and keeps it in step with the selected world. It opens the status, world map and option
 * pages on the main container when their models fire, and shows or hides the stage preview as
 * stage panels are entered or left. On submit it runs the exit sequence: it pops the sub page,
 * plays the iris-out and loads the stage scene. Setup is started from Initialize without being
 * awaited, and every subscription ends when this component is destroyed.
 */
using System;
using System.Collections;
using System.Threading;
using Cysharp.Threading.Tasks;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityScreenNavigator.Runtime.Core.Page;
using Zenject;
using DarkTonic.MasterAudio;

namespace Gardador.SBW
{
    public class StageSelectMapPresenter : BasePagePresenter
    {
        [SerializeField] private StageSelectMapPageView pageView = null;
        [Inject] private IStageSelectMapMenuModelSetter model = null;
        [Inject] private IScreenService screenService = null;

        /// <summary>
        /// One token source shared by Setup and the submit exit sequence. It is cancelled and
        /// disposed only in OnDestroy.
        /// </summary>
        private readonly CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();

        public override IEnumerator Initialize()
        {
            // Setup is fire-and-forget, so Initialize finishes at once and the page transition is
            // not held up by the wait for Playing.
            Setup(cancellationTokenSource.Token).Forget();
            yield break;
        }

        public override IEnumerator WillPopExit()
        {
            // Holds this page's exit until the sub page container is idle, so the page does not
            // leave while the sub page is still animating.
            var subPageContainer = PageContainer.Find(model.StageSelectMapPageContainerKey);
            yield return new WaitWhile(() => subPageContainer.IsInTransition);
        }

        private async UniTask Setup(CancellationToken token)
        {
            var mainPageContainer = PageContainer.Find(model.MainPageContainerKey);
            var subPageContainer = PageContainer.Find(model.StageSelectMapPageContainerKey);

            var worldNameView = pageView.WorldNameView;
            model.Reset();

            // WorldNameView のアニメーション設定
            worldNameView.SetAlpha(0);

            // Nothing below is subscribed or shown until the map state becomes Playing. Destroying
            // the component cancels this wait through the token.
            await UniTask.WaitWhile(
                predicate: () => model.StageSelectMapState.Current.Value != StageSelectMapState.Playing,
                timing: PlayerLoopTiming.Update, cancellationToken: token);

            pageView.WorldNameView.SetAlpha(1, true);

            // The acquired and total treasure counts are read for the world selected at this
            // moment. The world subscription below does not update them.
            var placementItemCount = model.ItemPlacementResolver.GetWorldPlacementItemCount(model.SelectedStageModel.World);
            pageView.WorldNameView.SetTreasureCountText(placementItemCount.acquired, placementItemCount.total);

            var worldMapData = model.StageSelectMapModel.WorldMasterData;
            // ObserveEveryValueChanged checks the selected world each frame and emits the first
            // value at once, so the view is filled immediately and again on every world change.
            // World numbers are 1-based, while the master data lookups take a 0-based index: world
            // 3 reads entry 2.
            model.ObserveEveryValueChanged(x => x.SelectedStageModel.World)
                .TakeUntilDestroy(this)
                .Subscribe(worldNumber =>
                {
                    worldNameView.SetEnableHiddenTomIcon(model.HiddenTomConditionRepository.IsFind(worldNumber));
                    worldNameView.SetFrameImageColor(worldMapData.FindWorldNameViewColor(worldNumber - 1));
                    worldNameView.SetCrestImage(worldMapData.FindCrestSprite(worldNumber - 1));
                    worldNameView.SetWorldNameEntryKey(worldMapData.FindWorldNameViewHeaderKey(worldNumber - 1));
                    worldNameView.SetWorldNumberLocalize(worldNumber);
                });

            // The three menu openers share one shape: play the decide sound, then push the menu
            // page onto the main container.
            model.StatusModel.OnOpenStatusMenu
                .TakeUntilDestroy(this)
                .Subscribe(_ =>
                {
                    Sound.SE.DecidedA();
                    mainPageContainer.Push(model.StatusViewKey, true, true, null, false);
                });

            model.WorldMapMenuModel.OnOpenWorldMapMenu
                .TakeUntilDestroy(this)
                .Subscribe(_ =>
                {
                    Sound.SE.DecidedA();
                    mainPageContainer.Push(model.WorldMapMenuKey, true, true);
                });

            model.OptionModel.OnOpenOptionMenu
                .TakeUntilDestroy(this)
                .Subscribe(_ =>
                {
                    Sound.SE.DecidedA();
                    mainPageContainer.Push(model.OptionViewKey, true, true);
                });

            // Entering a stage panel fills the preview from the world and stage selected when the
            // event fires, then shows it. Leaving a panel hides it.
            model.OnStageSelectPanelEnter
                .TakeUntilDestroy(this)
                .Subscribe(target =>
                {
                    int world = model.SelectedStageModel.World;
                    int stage = model.SelectedStageModel.Stage;
                    var itemCount = model.ItemPlacementResolver.GetStagePlacementItemCount(world, stage);

                    pageView.MiniStageConfirmationView.SetTarget(target);
                    pageView.MiniStageConfirmationView.SetStageNumText(stage);
                    pageView.MiniStageConfirmationView.SetHiScoreCountText(model.StageConditionRepository.GetCondition(world, stage).HighScore);
                    pageView.MiniStageConfirmationView.SetStageImage(model.StageImageMasterData.FindSprite(world, stage));
                    pageView.MiniStageConfirmationView.SetPlacementItemIcon(itemCount.acquired, itemCount.total);
                    pageView.MiniStageConfirmationView.Show();
                });

            model.OnStageSelectPanelExit
                .TakeUntilDestroy(this)
                .Subscribe(_ =>
                {
                    pageView.MiniStageConfirmationView.Hide();
                });

            model.OnSubmit
                .TakeUntilDestroy(this)
                .Subscribe(_ =>
                {
                    MasterAudio.PlaySoundAndForget("SE_System_Clear_Action_A_01");
                    // The exit sequence is started without being awaited, so the submit handler
                    // returns at once.
                    StageSelectEnd(token).Forget();

                    async UniTask StageSelectEnd(CancellationToken token)
                    {
                        // サブページ側の遷移が終了するまで待機。
                        await UniTask.WaitWhile(() => subPageContainer.IsInTransition,
                            timing: PlayerLoopTiming.Update, token);
                        // The pop is started but not awaited, so the preview hide and the delay
                        // run alongside the sub page's exit animation.
                        subPageContainer.Pop(true).ToUniTask().Forget();

                        pageView.MiniStageConfirmationView.Hide();
                        await UniTask.Delay(TimeSpan.FromSeconds(pageView.IrisInDelaySeconds), cancellationToken: token);

                        BGMPlayer.Instance.Stop();
                        MasterAudio.PlaySoundAndForget("JIN_Game_Start_01");

                        // The BGM stop and the start jingle come before the iris-out. Neither
                        // IrisOutAsync nor LoadStageSceneAsync takes the token, so cancelling does
                        // not stop them once they have begun.
                        await screenService.IrisShot.IrisOutAsync();
                        await UniTask.Delay(TimeSpan.FromSeconds(pageView.StageStartDelaySeconds), cancellationToken: token);

                        // The stage is saved as the last played stage only after its scene load
                        // completes.
                        await model.SelectedStageModel.LoadStageSceneAsync();
                        model.SelectedStageModel.SaveAsLastPlayedStage();
                    }
                });

            // The sub page is pushed last, once the subscriptions are in place. WillPopExit waits
            // on this same container.
            subPageContainer.Push(model.SubStageSelectViewKey, playAnimation: true).ToUniTask().Forget();
        }

        private void Awake()
        {
            // Registers this presenter for the page's lifecycle callbacks, such as Initialize and
            // WillPopExit. OnDestroy removes it.
            pageView.AddLifecycleEvent(this);
        }

        private void OnDestroy()
        {
            pageView.RemoveLifecycleEvent(this);
            // Cancelling stops any pending waits and delays in Setup and in the exit sequence
            // before the source is disposed.
            cancellationTokenSource.Cancel();
            cancellationTokenSource.Dispose();
        }
    }
}
