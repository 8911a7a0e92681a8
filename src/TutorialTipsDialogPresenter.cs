/*
 * Drives a paged tips dialog inside a tutorial. Initialize switches input to the UI map, hands the
 * player input to the holder and looks up the pages by the step's dialog key. It then shows page 0
 * and subscribes to stick, cancel and submit input, all gated by CanUpdate and ended on destroy.
 * Cancel or submit pops the tutorial sub-container. DidPopExit then reverts the input map and
 * advances the tutorial, but only if the model still holds the switcher and step recorded here.
 */
namespace Gardador.SBW
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using Gardador.SBW.Sound;
    using UniRx;
    using UnityEngine;
    using UnityEngine.InputSystem;
    using UnityScreenNavigator.Runtime.Core.Page;
    using Zenject;

    public class TutorialTipsDialogPresenter : BasePagePresenter
    {
        [field: SerializeField]
        private TutorialTipsDialogPageView pageView;

        [Inject]
        private ITutorialTipsDialogModel model;

        // Switcher and step data this page was shown for; compared on pop to tell whether the model moved on.
        private object shownSwitcher;
        private object shownData;

        public override IEnumerator Initialize()
        {
            var tutorialModel = this.model.TutorialModel;

            // DidPopExit's Revert is the counterpart of this switch.
            tutorialModel.InputActionMapSwitcher.SwitchUI();
            shownSwitcher = tutorialModel.InputActionMapSwitcher;

            // The holder is optional; with no instance, this hand-off is skipped.
            if (!SingletonMonoBehaviour<PlayerInputHolder>.IsNullInstance)
            {
                SingletonMonoBehaviour<PlayerInputHolder>.Instance.SetPlayerInput(tutorialModel.PlayerInput);
            }

            var mainPageContainer = PageContainer.Find(this.model.MainPageContainerKey);
            var tutorialSubContainer = PageContainer.Find(this.model.TutorialModel.TutorialSubContainerKey);

            // The current step must be a TipsDialogTutorialData; otherwise the cast gives null and
            // the next line throws.
            var tipsTutorialData = tutorialModel.GetTutorialData() as TipsDialogTutorialData;
            shownData = tipsTutorialData;

            var dataList = this.model.TipsDialogDataList.FindTipsData(tipsTutorialData.DialogKey);

            // A one-page dialog hides the left/right guide, and both arrows stay off.
            var isMultiPage = dataList.Count > 1;

            // 複数ページかどうかでキーガイドの表示を切り替える
            this.pageView.SetActiveWayLRButtonKeyGuide(isMultiPage);

            this.UpdatePageContents(dataList, 0);
            this.UpdateArrowVisible(0);

            // ReactiveProperty ignores setting an equal value, so a press at either end plays no
            // sound. With 3 pages at index 2, right gives Clamp(3,0,2)=2, unchanged.
            var currentPage = new ReactiveProperty<int>(0);

            // ページの切り替えを監視して表示切り替え
            currentPage.TakeUntilDestroy(this)
                .Where(_ => CanUpdate())
                .Subscribe(value =>
                {
                    SE.CursorB();
                    this.UpdatePageContents(dataList, value);
                    this.UpdateArrowVisible(value);
                });

            // 左右方向スティック入力の監視
            tutorialModel.UIActions.LeftStick.PerformedAsObservable()
                .TakeUntilDestroy(this)
                .Where(_ => CanUpdate())
                .Select(context => context.ReadValue<Vector2>().normalized)
                .Subscribe(value =>
                {
                    // Last valid page index.
                    var maxLength = dataList.Count - 1;

                    // Normalized input matches exactly only for a straight push; a diagonal like
                    // (0.71,0.71) moves no page.
                    if (value == Vector2.right)
                    {
                        // ページを右に１、最大値に制限
                        currentPage.Value = Mathf.Clamp(currentPage.Value + 1, 0, maxLength);
                    }
                    else if (value == Vector2.left)
                    {
                        // ページを左に１、最小値に制限
                        currentPage.Value = Mathf.Clamp(currentPage.Value - 1, 0, maxLength);
                    }
                });

            // キャンセルボタンの入力監視
            tutorialModel.UIActions.Cancel.PerformedAsObservable()
                .TakeUntilDestroy(this)
                .Where(_ => CanUpdate())
                .Subscribe(_ => this.SubTutorialFinished());

            // 決定ボタンの入力監視
            tutorialModel.UIActions.Submit.PerformedAsObservable()
                .TakeUntilDestroy(this)
                .Where(_ => CanUpdate())
                .Subscribe(_ => this.SubTutorialFinished());

            // Subscriptions live on after this returns, until the object is destroyed.
            yield break;

            // Blocks all input while either container is transitioning or this object is inactive
            // in the hierarchy.
            bool CanUpdate()
            {
                if (mainPageContainer.IsInTransition)
                {
                    return false;
                }

                if (tutorialSubContainer.IsInTransition)
                {
                    return false;
                }

                // 自身がアクティブではないときは処理しない
                if (this.gameObject.activeInHierarchy == false)
                {
                    return false;
                }

                return true;
            }
        }

        public override void DidPopExit()
        {
            // Compares by reference with what Initialize stored; if the model has moved to another
            // switcher or step, nothing is reverted or finished.
            var tutorialModel = this.model.TutorialModel;

            // A different tutorial has taken over; its switcher and steps are not ours to touch.
            if (!ReferenceEquals(shownSwitcher, tutorialModel.InputActionMapSwitcher) ||
                !ReferenceEquals(shownData, tutorialModel.GetTutorialData()))
            {
                return;
            }

            // Reverts first, then advances, so the next step begins from the restored action map.
            tutorialModel.InputActionMapSwitcher.Revert();

            tutorialModel.SubTutorialFinished();
        }

        private void Awake()
        {
            this.pageView.AddLifecycleEvent(this);
        }

        private void OnDestroy()
        {
            this.pageView.RemoveLifecycleEvent(this);
        }

        private void SubTutorialFinished()
        {
            SE.CancelA();

            var tutorialModel = this.model.TutorialModel;

            var tutorialSubContainer = PageContainer.Find(tutorialModel.TutorialSubContainerKey);
            // Not awaited; the cleanup happens in DidPopExit once the pop completes.
            tutorialSubContainer.Pop(true);
        }

        private void UpdatePageContents(IReadOnlyList<ITipsData> dataList, int index)
        {
            // The index must be in range; the stick handler's clamping keeps it there.
            var data = dataList[index];

            // 各ページの内容を反映
            this.pageView.SetCategoryEntryKey(data.CategoryEntryKey);
            this.pageView.SetTitleEntryKey(data.TitleEntryKey);
            this.pageView.SetDescriptionEntryKey(data.DescriptionEntryKey);
            this.pageView.SetTipsSpriteEntryKey(data.TipsSpriteEntryKey);
        }

        private void UpdateArrowVisible(int pageIndex)
        {
            // Looks the list up again from the current step instead of reusing the one found in
            // Initialize.
            var dataList = this.model.TipsDialogDataList.FindTipsData((this.model.TutorialModel.GetTutorialData() as TipsDialogTutorialData).DialogKey);

            // ページ数によって矢印表示を切り替える
            var isMulti = dataList.Count > 1;

            // With 3 pages: index 0 shows only the right arrow, index 2 only the left, and index 1
            // both.
            this.pageView.SetEnableLeftArrowImage(isMulti && pageIndex != 0);
            this.pageView.SetEnableRightArrowImage(isMulti && pageIndex != dataList.Count - 1);
        }
    }
}
