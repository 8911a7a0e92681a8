/*
 * Presenter for the collection select menu page, hooked into the page lifecycle in Awake.
 * Initialize finds the containers, enables UI actions and creates one button per category entry,
 * each subscribed to push its category page. It also wires the L and R keys to step the selection,
 * animates coin changes and follows the model's show and hide contents events. Entering records
 * the current BGM and shows the player panel when several players are assigned. Leaving restores
 * that BGM, resets the title menu and saves.
 */
using System.Collections;
using UnityEngine;
using UnityScreenNavigator.Runtime.Core.Page;
using Zenject;
using UniRx;
using Gardador.SBW.Sound;

namespace Gardador.SBW
{
    public class CollectionSelectMenuPresenter : BasePagePresenter
    {
        [SerializeField]
        private CollectionSelectMenuPageView pageView = default;
        [SerializeField]
        private StageSelectPlayerNamePanel playerNamePanel = default;

        [Inject]
        private ICollectionModelSetter model;
        [Inject]
        private ISoundCollectionModelSetter soundCollectionModel;
        [Inject]
        private IMovieCollectionModel movieCollectionModel;
        [Inject]
        private ITitleSubMenuModelSetter titleSubMenuModel;

        /// <summary>
        /// Nested container that category pages are pushed into; WillPopExit waits on its
        /// transition.
        /// </summary>
        private PageContainer collectionSelectMenuContainer;
        /// <summary>
        /// BGM name recorded on push enter and played again after pop exit.
        /// </summary>
        private string restoreBgmName;

        public override IEnumerator WillPopExit()
        {
            titleSubMenuModel.ResetTitleMenuButtonList();

            if (model.IsActiveControlPlayerPanel())
            {
                playerNamePanel.Exit(true);
            }
            // The exit does not finish until the nested container has ended any transition.
            yield return new WaitWhile(() => collectionSelectMenuContainer.IsInTransition);
        }

        public override void DidPopExit()
        {
            // Order is BGM restore, title cursor reset, then save.
            SingletonMonoBehaviour<BGMPlayer>.Instance.Play(restoreBgmName);

            titleSubMenuModel.ResetTitleMenuCursor();
            model.Save();
        }

        public override IEnumerator WillPushEnter()
        {
            if (model.IsActiveControlPlayerPanel())
            {
                // プレイヤーのユーザ情報を表示
                var playerData = model.GetUser();
                playerNamePanel.SetNameText(playerData.Item2);
                playerNamePanel.SetPlayerColor(playerData.Item1);
                playerNamePanel.Enter(true);
            }
            yield break;
        }

        public override void DidPushEnter()
        {
            // Records the BGM playing when the page enters so DidPopExit can restore it.
            restoreBgmName = SingletonMonoBehaviour<BGMPlayer>.Instance.BGMName;
            SetPlayableNearlyEndTime();
        }

        public override void DidPopEnter()
        {
            SetPlayableNearlyEndTime();
        }

        public override IEnumerator Initialize()
        {
            // Hides the player panel without animation before any enter.
            playerNamePanel.Exit(false);
            collectionSelectMenuContainer = PageContainer.Find(model.CollectionSelectMenuContainerKey);
            var mainPageContainer = PageContainer.Find(model.MainPageContainerKey);

            var uIActions = model.UIActions;
            uIActions.Enable();

            // Sets the coin text directly to the current count; the Pairwise subscription below
            // animates only later changes.
            pageView.SushiCoinCounterView.SetText(model.SushiCoinCount.Value);

            var collectionCategoryButtonsData = model.CollectionCategoryButtonsData;
            for (int i = 0; i < collectionCategoryButtonsData.CollectionCategoryButtonDataList.Count; i++)
            {
                var data = collectionCategoryButtonsData.CollectionCategoryButtonDataList[i];
                var button = pageView.CreateButton();
                button.SetNameEntryKey(data.NameEntryKey);
                button.SetSpriteSelectedIcon(collectionCategoryButtonsData.FindSelectedIconSprite(i));
                button.SetSpriteUnselectedIcon(collectionCategoryButtonsData.FindUnselectedIconSprite(i));

                // Copies the loop variable so each lambda compares against its own index.
                var index = i;
                // A UniRx ReactiveProperty emits its current value on subscribe, so the index 0
                // subscription pushes its page at once; later changes push the newly selected
                // category.
                pageView.SelectedIndex
                .TakeUntilDestroy(this)
                .Where(value => index == value)
                .Subscribe(a =>
                {
                    collectionSelectMenuContainer.Push(model.FindKey(data.CollectionCategoryType), true, false);
                });
            }
            // L steps back and R steps forward, each with a cursor sound, only while IsEnableInput
            // allows.
            uIActions.ControllerSupportKeyL
                .PerformedAsObservable()
                .TakeUntilDestroy(this)
                .Where(a => IsEnableInput())
                .Subscribe(a =>
                {
                    SE.CursorB();
                    pageView.OnBack();
                });
            uIActions.ControllerSupportKeyR
                .PerformedAsObservable()
                .TakeUntilDestroy(this)
                .Where(a => IsEnableInput())
                .Subscribe(a =>
                {
                    SE.CursorB();
                    pageView.OnNext();
                });

            // Animates from the previous count to the new one; Pairwise skips the first value.
            model.SushiCoinCount.TakeUntilDestroy(this).Pairwise().Subscribe(pair =>
            {
                pageView.SushiCoinCounterView.PlayCoinTextAnimation(pair.Previous, pair.Current, pageView.SushiCoinCountDuration);
            });

            model.OnShowContents.TakeUntilDestroy(this).Subscribe(_ =>
            {
                SetActiveContents(true);
            });

            model.OnHideContents.TakeUntilDestroy(this).Subscribe(_ =>
            {
                SetActiveContents(false);
            });

            // Category switching is enabled as the last setup step.
            model.SetInputChangeCategory(true);

            yield break;

            // Input is ignored while category switching is off, either page container is
            // transitioning, a movie sequence plays, a dialog or unlock effect is showing, or the
            // object is inactive in the hierarchy.
            bool IsEnableInput() => model.IsInputChangeCategory && !mainPageContainer.IsInTransition && !collectionSelectMenuContainer.IsInTransition && !movieCollectionModel.IsPlayMovieSequence.Value && !model.IsShowDialog() && gameObject.activeInHierarchy;
        }

        /// <summary>
        /// Hiding contents also blocks category switching, and showing them enables it again.
        /// </summary>
        private void SetActiveContents(bool isActive)
        {
            pageView.SetActiveContents(isActive);
            model.SetInputChangeCategory(isActive);
        }

        private void Awake()
        {
            pageView.AddLifecycleEvent(this);
        }

        private void OnDestroy()
        {
            // Notifies the sound model of destruction and detaches the lifecycle hook added in
            // Awake.
            soundCollectionModel.OnDestroy();
            pageView.RemoveLifecycleEvent(this);
        }
    }
}
