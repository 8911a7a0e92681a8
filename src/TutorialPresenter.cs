/*
 * Drives the tutorial page. Once set up, either at once when menu opening is enabled or on the
 * model's OnSetUp, it shows the current step in the sub container and reacts to model and area
 * events. Showing a step pops any existing sub page, pushes the page that matches the step type,
 * marks the screen covered for every type but KeyGuide, and enters or leaves pause. A finished
 * message moves to the next step or finishes the tutorial, an overwrite shows the step again, and
 * the end of an area finishes it. Start preloads the three step pages, and OnDestroy releases
 * them.
 */
using System.Collections;
using Arbor;
using Cysharp.Threading.Tasks;
using UniRx;
using UnityEngine;
using UnityScreenNavigator.Runtime.Core.Page;
using UnityScreenNavigator.Runtime.Foundation.Coroutine;
using Zenject;

namespace Gardador.SBW
{
    public class TutorialPresenter : BasePagePresenter
    {
        [SerializeField]
        private TutorialView pageView;

        [Inject]
        private ITutorialModel    model;
        [Inject]
        private IAreaSequenceEvent  areaSequenceEvent;
        [Inject]
        private IInGameModel        inGameModel;

        private PageContainer subPageContainer;
        private PageContainer tutorialContainer;
        /// <summary>
        /// Lazily cached lookups; a destroyed container is found again through Unity's null check.
        /// </summary>
        private PageContainer SubPageContainer => subPageContainer != null ? subPageContainer : subPageContainer = PageContainer.Find(model.TutorialSubContainerKey);
        private PageContainer TutorialContainer => tutorialContainer != null ? tutorialContainer : tutorialContainer = PageContainer.Find(model.TutorialContainerKey);

        public override IEnumerator Initialize()
        {
            if (inGameModel.IsEnableMenuOpen)
            {
                Setup();
            }
            else
            {
                // チュートリアルの方法の設定
                model.OnSetUp.TakeUntilDestroy(this).Subscribe(_ =>
                {
                    Setup();
                });
            }

            yield break;
        }

        private void Setup()
        {
            model.IngameTutorialEventTrigger.ScheduledOnAreaPlayable(false);

            pageView.keyGuideParent.keyGuidePlayerInput = model.PlayerInput;
            pageView.keyGuideParent.RefreshKeyGuides();

            // チュートリアルビュー表示処理
            ShowTutorialViewAsync().Forget();

            // チュートリアルメッセージ終了時処理
            model.OnTutorialMessageFinished.TakeUntilDestroy(this).Subscribe(_ =>
            {
                // Advances the index before showing, so ShowTutorialViewAsync reads the new step;
                // past the last step the tutorial finishes.
                if (model.NextTutorial())
                {
                    ShowTutorialViewAsync().Forget();
                }
                else
                {
                    model.Finish();
                }
            });

            // チュートリアル上書き時処理
            model.OnTutorialOverwrite.TakeUntilDestroy(this).Subscribe(_ =>
            {
                ShowTutorialViewAsync().Forget();
            });

            // エリア終了時処理
            areaSequenceEvent.OnAreaFinished.TakeUntilDestroy(this).Subscribe(_ =>
            {
                model.Finish();
            });

            // Leaves pause when the screen stops being covered, but not while the stage map is
            // open.
            model.IngameTutorialEventTrigger.IsScreenCovered.TakeUntilDestroy(this)
                .Where(x => !x && !inGameModel.StageMapModel.IsOpened)
                .Subscribe(_ =>
                {
                    model.PauseEvent.PauseExit();
                });
        }

        private async UniTask ShowTutorialViewAsync()
        {
            // メッセージ準備
            if (SubPageContainer.Pages.Count > 0)
            {
                // Waits for any running transition to end, then awaits the pop so the old page is
                // gone before the new one is pushed.
                await UniTask.WaitWhile(() => SubPageContainer.IsInTransition);
                await SubPageContainer.Pop(false);
            }

            // 次のメッセージ表示
            var data = model.GetTutorialData();
            // A null step, from running past the end, or a None step ends the tutorial instead of
            // pushing a page.
            if (data == null || data.Type == TutorialData.TutorialType.None)
            {
                model.Finish();
                return;
            }

            // A step type outside these three throws ArgumentOutOfRangeException.
            var viewKey = data.Type switch
            {
                TutorialData.TutorialType.Message    => model.TutorialMessageViewKey,
                TutorialData.TutorialType.KeyGuide   => model.TutorialKeyGuideViewKey,
                TutorialData.TutorialType.Dialog     => model.TutorialTipsDialogViewKey,
                _                                    => throw new System.ArgumentOutOfRangeException()
            };
            
            // メッセージ描画が終わるのを待つ
            await UniTask.WaitWhile(() => 
                SubPageContainer != null &&
                SubPageContainer.IsInTransition == true && inGameModel.StageMapModel.IsOpened);
            
            // メッセージ表示
            SubPageContainer.Push(viewKey).ToUniTask().Forget();
            // KeyGuide steps leave the screen uncovered; Message and Dialog steps cover it.
            model.IngameTutorialEventTrigger.ScreenCovered(data.Type != TutorialData.TutorialType.KeyGuide);

            // Message and Dialog steps pause the game. Other steps release the pause, unless the
            // stage map is open.
            if (model.IsTimeStopTutorial())
            {
                model.PauseEvent.PauseEnter();
            }
            else if (!inGameModel.StageMapModel.IsOpened)
            {
                model.PauseEvent.PauseExit();
            }
        }

        private void Awake()
        {
            pageView.AddLifecycleEvent(this);
        }

        private void Start()
        {
            // pageContainerに格納されるようにする
            SubPageContainer.Preload(model.TutorialMessageViewKey).ToUniTask().Forget();
            SubPageContainer.Preload(model.TutorialKeyGuideViewKey).ToUniTask().Forget();
            SubPageContainer.Preload(model.TutorialTipsDialogViewKey).ToUniTask().Forget();
        }

        private void OnDestroy()
        {
            // Each key preloaded in Start is released here.
            SubPageContainer.ReleasePreloaded(model.TutorialMessageViewKey);
            SubPageContainer.ReleasePreloaded(model.TutorialKeyGuideViewKey);
            SubPageContainer.ReleasePreloaded(model.TutorialTipsDialogViewKey);

            model.InputActionMapSwitcher.Dispose();
            pageView.RemoveLifecycleEvent(this);
        }
    }
}
