/*
 * Base presenter for an option page. When the page is pushed it caches the main page and modal
 * containers, registers its option type and input objects with the shared option model, and pushes
 * the option view onto its own sub-container. Cancel presses are forwarded to the model only while
 * nothing is animating and no modal is open. The model's exit signal starts one asynchronous
 * Close, which empties the child containers and modals and then pops one page off the main
 * container. Input stays off from Initialize until the push or pop transition ends.
 */
using Cysharp.Threading.Tasks;
using System.Collections;
using Gardador.SBW.Sound;
using UniRx;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityScreenNavigator.Runtime.Core.Modal;
using UnityScreenNavigator.Runtime.Core.Page;
using Zenject;

namespace Gardador.SBW
{
    public class BaseOptionPresenter : BasePagePresenter
    {
        [SerializeField] private BaseOptionPageView pageView;
        [Inject] private IOptionModelSetter model;
        [Inject] private ISettingOptionMenuModel settingOptionMenuModel;
        [Inject] private IPlayerInputAssigner playerInputAssigner;

        protected virtual OptionType OptionType => default;
        /// <summary>
        /// Defaults to null, but Setup, WillPopExit, Close and both input gates dereference it, so
        /// a derived page has to return a real container.
        /// </summary>
        protected virtual PageContainer SubPageContainer => default;
        protected PageContainer MainPageContainer => mainPageContainer;
        protected BaseOptionPageView PageView => pageView;
        protected IOptionModelSetter Model => model;

        private PageContainer mainPageContainer;
        private ModalContainer mainModalContainer;
        /// <summary>
        /// Set when the exit signal is first handled; it blocks further Close calls and makes
        /// IsEnableInput false from then on.
        /// </summary>
        private bool closed = false;

        //Unity Method
        private void Awake()
        {
            pageView.AddLifecycleEvent(this);
        }

        private void OnDestroy()
        {
            pageView.RemoveLifecycleEvent(this);
        }

        //While Pushed
        public override IEnumerator Initialize()
        {
            Setup();

            // Input stays off while the page animates in; DidPushEnter or DidPopEnter turns it
            // back on once the transition is over.
            Model.DisableInput();

            yield break;
        }

        public override void DidPopEnter()
        {
            Model.EnableInput();
        }

        public override void DidPushEnter()
        {
            Model.EnableInput();
        }

        public override IEnumerator WillPopExit()
        {
            // The option container may not exist, so a missing one counts as settled; the page
            // then also waits for its own sub-container so it does not leave while a child page is
            // moving.
            var optionContainer = PageContainer.Find(model.OptionKeyData.OptionPageContainerKey);
            yield return new WaitWhile(() => { return optionContainer != null && optionContainer.IsInTransition; });
            yield return new WaitWhile(() => { return SubPageContainer.IsInTransition; });
        }

        //While Open
        protected virtual void Setup()
        {
            // Cached here because IsEnableInput and Closeable read them on every check, so Setup
            // must run before any input or exit signal arrives.
            mainPageContainer = PageContainer.Find(model.MainPageContainerKey);
            mainModalContainer = ModalContainer.Find(model.MainModalContainerKey);

            Model.SetOptionType(OptionType);
            Model.SetMultiplayerEventSystem(pageView.MultiplayerEventSystem);
            Model.SetUIInputModule(pageView.UIInputModule);
            SubPageContainer.Push(model.OptionKeyData.OptionViewKey, true, true, null, true);

            if (Model.PlayerInput != null)
            {
                pageView.KeyGuideParent.keyGuidePlayerInput = Model.PlayerInput;
                pageView.KeyGuideParent.RefreshKeyGuides();
            }

            Model.UIActions.Cancel
                .PerformedAsObservable()
                .TakeUntilDestroy(this)
                .Where(_ =>
                {
                    return IsEnableInput();
                })
                .Subscribe(_ =>
                {
                    Model.Cancel();
                });

            // The closed check together with the flag set inside means Close starts only once,
            // even if the signal fires again while Close is still awaiting.
            Model.OnExitMainMenu
                .TakeUntilDestroy(this)
                .Where(_ => !closed)
                .Subscribe(_ =>
                {
                    closed = true;
                    Close().Forget();
                });
        }

        protected async UniTask Close()
        {
            SE.CancelA();
            model.DisableInput();

            await UniTask.WaitWhile(() => !Closeable());

            // close other pages (controll etc)
            var collectionPageContainer = PageContainer.Find("CollectionSelectMenuPageContainer");
            // Each container is emptied one page at a time: Pop is started without awaiting, then
            // the loop waits for the transition to end before reading Pages.Count again, so pops
            // never overlap.
            if (collectionPageContainer != null)
            {
                await UniTask.WaitWhile(() => collectionPageContainer.IsInTransition);

                while (collectionPageContainer.Pages.Count > 0)
                {
                    collectionPageContainer.Pop(false).ToUniTask().Forget();
                    await UniTask.WaitWhile(() => collectionPageContainer.IsInTransition);
                }
            }

            var optionPageContainer = PageContainer.Find(model.OptionKeyData.OptionPageContainerKey);
            if (optionPageContainer != null)
            {
                await UniTask.WaitWhile(() => optionPageContainer.IsInTransition);

                while (optionPageContainer.Pages.Count > 0)
                {
                    optionPageContainer.Pop(false).ToUniTask().Forget();
                    await UniTask.WaitWhile(() => optionPageContainer.IsInTransition);
                }
            }

            // close own pages
            await UniTask.WaitWhile(() => SubPageContainer.IsInTransition);

            while (SubPageContainer.Pages.Count > 0)
            {
                // Only the last remaining page animates out; with three pages, two are removed
                // instantly and the bottom one animates.
                SubPageContainer.Pop(playAnimation: SubPageContainer.Pages.Count <= 1).ToUniTask().Forget();
                await UniTask.WaitWhile(() => SubPageContainer.IsInTransition);
            }

            await UniTask.WaitWhile(() => mainModalContainer.IsInTransition);
            while (mainModalContainer.Modals.Count > 0)
            {
                mainModalContainer.Pop(true).ToUniTask().Forget();
                await UniTask.WaitWhile(() => mainModalContainer.IsInTransition);
            }

            await UniTask.WaitWhile(() => MainPageContainer.IsInTransition);

            // Prev Pageをpopするが、MainMenuPageはpopしない
            if (MainPageContainer.Pages.Count > 1)
            {
                // Pops only when more than one page is stacked, so the bottom main page is never
                // removed; this pop is not awaited, so Close can return while it still animates.
                MainPageContainer.Pop(true).ToUniTask().Forget();
            }

            Model.SetMultiplayerEventSystem(null);
            Model.SetUIInputModule(null);
        }

        protected bool IsEnableInput()
        {
            return
                !SubPageContainer.IsInTransition &&
                !mainPageContainer.IsInTransition &&
                !mainModalContainer.IsInTransition &&
                mainModalContainer.Modals.Count <= 0 &&
                !model.IsLoadingScene &&
                gameObject.activeInHierarchy &&
                !closed;
        }

        /// <summary>
        /// Gate for Close: it skips the closed flag, already true when Close runs, and open modals,
        /// which Close pops itself, but also waits for the settings menu model to stop loading.
        /// </summary>
        private bool Closeable()
        {
            return
                !SubPageContainer.IsInTransition &&
                !mainPageContainer.IsInTransition &&
                !mainModalContainer.IsInTransition &&
                !model.IsLoadingScene &&
                gameObject.activeInHierarchy &&
                !settingOptionMenuModel.IsLoading();
        }
    }
}
