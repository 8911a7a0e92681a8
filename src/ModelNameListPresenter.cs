/*
 * Drives a treasure collection list page. Initialize creates buttons from the model's treasure
 * items, and routes each button's select, deselect and submit through CanPageViewOperate, which
 * blocks input while a related container is transitioning, a modal or dialog is open, or the
 * object is inactive. Selecting records selectedItem and pushes the index into a throttled
 * subject, so only the last pick within modelChangeTime refreshes the preview and key guide.
 * Submit opens the expand modal for obtained items, a purchase dialog for purchasable ones, or
 * plays SE.CancelB otherwise. The right stick rotates the preview, and cancel hides the screen and
 * pops the collection and option page containers.
 */
using System;
using System.Collections;
using Gardador.SBW.Sound;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityScreenNavigator.Runtime.Core.Modal;
using UnityScreenNavigator.Runtime.Core.Page;
using Zenject;

namespace Gardador.SBW {
    public class ModelNameListPresenter : BasePagePresenter {
        
        [SerializeField] private ModelNameListPageView pageView;
        [SerializeField] private CollectionListPresenter collectionListPresenter;
        [Inject] private ITreasurePreview preview;
        [Inject] private ITreasureCollectionModelSetter model;
        [Inject] private ICollectionModelSetter collectionModelSetter;
        /// <summary>
        /// Throttle window in seconds for onModelChange; with 0.1, selects at t=0 and t=0.05
        /// refresh only for the second index, once 0.1 s pass with no newer select.
        /// </summary>
        [SerializeField] private float modelChangeTime = 0.1f;
        
        /// <summary>
        /// Carries each newly selected index; it is read only through the throttled subscription,
        /// while OnSubmit calls ModelChange directly and skips the throttle.
        /// </summary>
        private readonly Subject<int> onModelChange = new Subject<int>();
        
        /// <summary>
        /// First non-null item from GetItem during setup; the deferred SelectTopItem coroutine uses
        /// it to show the initial selection.
        /// </summary>
        private ICollectionListItem listTopItem;
        
        /// <summary>
        /// Starts as the first non-null item and is replaced on each operable select; drives the
        /// preview, key guide and submit decisions.
        /// </summary>
        private ICollectionListItem selectedItem;
        
        
        /// <summary>
        /// Tears down the preview model when another page is pushed over this one.
        /// </summary>
        public override IEnumerator WillPushExit() {
            preview.Destroy();
            yield break;
        }
        
        // ポップした際は呼ばれない
        // 回転の初期タスクより後に呼ばれるのでこちらに処理を記述
        public override void DidPushEnter() {
            SetPlayableNearlyEndTime();
        }

        /// <summary>
        /// After another page has been pushed over this one, resets the model's title menu cursor.
        /// </summary>
        public override void DidPushExit() => model.ResetTitleMenuCursor();

        public override IEnumerator Initialize() {
            var modalContainer = ModalContainer.Find(collectionModelSetter.MainModalContainerKey);
            var collectionPageContainer = PageContainer.Find(collectionModelSetter.CollectionSelectMenuContainerKey);
            var mainPageContainer = PageContainer.Find(model.MainPageContainerKey);
            var collectionList = collectionListPresenter.CollectionList;
            
            // Found by a fixed name rather than a model key; cancel pops it together with the
            // collection page container.
            var optionPageContainer = PageContainer.Find("OptionPageContainer");

            preview.Initialize();
            collectionListPresenter.Initialize(ItemType.Treasure);

            var buttons = collectionList.CreateButtonsByViewCount(model.TreasureItems);
            for ( var i = 0; i < buttons.Length; i++ ) {
                // Copies i so each closure captures its own index instead of the loop variable
                // shared by all iterations.
                var index = i;
                var button = buttons[index];

                // May be null at this point; the select handler retries GetItem when it fires.
                var item = collectionList.GetItem(index);

                if ( listTopItem == null ) {
                    listTopItem = item;
                }

                if ( selectedItem == null ) {
                    selectedItem = item;
                }

                // Select builds the items around this index, marks it selected in the list,
                // records selectedItem, then queues the index for the throttled model change.
                button.Button.OnSelectCallback
                    .TakeUntilDestroy(this)
                    .Where(_ => CanPageViewOperate())
                    .Subscribe(_ => {
                        collectionListPresenter.CollectionList.CreateVisibleRangeItems(index);
                        
                        collectionListPresenter.CollectionList.OnSelect(index);
                        
                        if ( item == null ) {
                            item = collectionList.GetItem(index);
                        }

                        selectedItem = item;

                        onModelChange.OnNext(index);
                    });

                button.Button.OnDeselectCallback
                    .TakeUntilDestroy(this)
                    .Where(_ => CanPageViewOperate())
                    .Subscribe(_ => {
                        SE.CursorB();
                        collectionListPresenter.CollectionList.OnDeselect(index);
                    });

                button.Button.OnSubmitCallback
                    .TakeUntilDestroy(this)
                    .Where(_ => CanPageViewOperate())
                    .Subscribe(_ => {
                        OnSubmit(index, modalContainer);
                    });
            }

            // Waits one frame before wiring the remaining streams and starting the top-item
            // coroutine.
            yield return null;

            // 連続ピッタンコで、時間を空けないと落ちる
            onModelChange.TakeUntilDestroy(this)
                .Throttle(TimeSpan.FromSeconds(modelChangeTime))
                .Where(_ => CanPageViewOperate())
                .Subscribe(index => {
                    // Runs after the throttle window only if the page is still operable then, so a
                    // pick made just before a transition can be dropped.
                    ModelChange(index);
                });
            
            // Polls the right stick each frame; a nonzero horizontal value rotates the preview by
            // its negation, only while model.HasItem reports the selected item's ID.
            this.UpdateAsObservable()
                .Select(_ => model.UIActions.RightStick)
                .Select(context => context.ReadValue<Vector2>())
                .Where(axis => axis.x != 0f)
                .Where(_ => selectedItem != null && model.HasItem(selectedItem.Content.ItemData.ID))
                .TakeUntilDestroy(this)
                .Subscribe(axis => {
                    preview.UpdateRotateY(-axis.x);
                });
            
            model.OnSelectModelPrefab.TakeUntilDestroy(this).Subscribe(prefab => {
                preview.CreateModel(prefab);
            });
            
            model.OnHideScreen.TakeUntilDestroy(this).Subscribe(_ => {
                preview.Destroy();
            });
            
            // Cancel turns off category input switching and notifies the hide, which also destroys
            // the preview through the OnHideScreen subscription, then pops both page containers.
            collectionModelSetter.UIActions.Cancel.PerformedAsObservable()
                .TakeUntilDestroy(this)
                .Where(_ => CanPageViewOperate())
                .Subscribe(_ => {
                    SE.CancelA();
                    collectionModelSetter.SetInputChangeCategory(false);
                    model.NotifyHideScreen();
                    collectionPageContainer.Pop(true);
                    optionPageContainer.Pop(true);
                });

            // Shows the key guide at once, then waits until the page is operable before refreshing
            // and selecting the top item at index 0.
            IEnumerator SelectTopItem() {
                UpdateDecideKeyGuide(listTopItem);
                yield return new WaitUntil(() => CanPageViewOperate());
                RefreshItem(listTopItem);
                collectionListPresenter.OnSelect(0, listTopItem.Content);
            }

            StartCoroutine(SelectTopItem());
            
            collectionListPresenter.CollectionList.UpdateCollectedCount();
        }

        /// <summary>
        /// Applies the model change immediately, unthrottled, so the preview matches selectedItem
        /// before submit decides what to do.
        /// </summary>
        private void OnSubmit(int index, ModalContainer modalContainer) {
            ModelChange(index);
            
            // Obtained items open the expand modal, with category switching turned off first.
            if ( selectedItem.Content.IsObtained ) {
                SE.DecidedB();
                collectionModelSetter.SetInputChangeCategory(false);
                modalContainer.Push(model.TreasureCollectionExpandPageKey, true);
                return;
            }
            
            // The confirm callback buys whatever selectedItem is when it runs; cancel reselects
            // the list button.
            if ( selectedItem.Content.IsPurchasable ) {
                collectionModelSetter.PushDialog(
                    selectedItem.Content,
                    () => { OnPurchase(selectedItem); },
                    () => { collectionListPresenter.CollectionList.ReselectButton(); });
                return;
            }

            SE.CancelB();
        }
        
        /// <summary>
        /// Purchases through the list presenter, then refreshes the guide and preview for that same
        /// item.
        /// </summary>
        private void OnPurchase(ICollectionListItem item) {
            collectionListPresenter.OnPurchase(item.Content);
            RefreshItem(item);
        }
        
        /// <summary>
        /// Shared by selection, purchase and the top-item coroutine: updates the decide key guide,
        /// then hands the item to the model's treasure preview.
        /// </summary>
        private void RefreshItem(ICollectionListItem item) {
            UpdateDecideKeyGuide(item);
            model.SetTreasurePreview(item);
        }
        
        private void UpdateDecideKeyGuide(ICollectionListItem item) {
            var coverType = item.Content.CoverType;
            collectionListPresenter.DecideKeyGuide.UpdateActive(coverType);
            collectionListPresenter.DecideKeyGuide.UpdateTextPicture(coverType);
        }

        /// <summary>
        /// Uses selectedItem rather than looking up index, so both must already refer to the same
        /// item, as the select handler ensures before emitting.
        /// </summary>
        private void ModelChange(int index) {
            RefreshItem(selectedItem);
            collectionListPresenter.OnSelect(index, selectedItem.Content);
        }

        private bool CanPageViewOperate() {
            var collectionPageContainer = PageContainer.Find(collectionModelSetter.CollectionSelectMenuContainerKey);
            var mainPageContainer = PageContainer.Find(model.MainPageContainerKey);
            var modalContainer = ModalContainer.Find(collectionModelSetter.MainModalContainerKey);
            // True only when no container is transitioning, no modal is stacked, no dialog is
            // shown and the object is active in the hierarchy; containers are looked up again on
            // each call.
            return collectionPageContainer.IsInTransition == false
                   && mainPageContainer.IsInTransition == false
                   && modalContainer.IsInTransition == false
                   && modalContainer.Modals.Count == 0
                   && collectionModelSetter.IsShowDialog() == false
                   && gameObject.activeInHierarchy;
        }
        
        private void Awake() {
            pageView.AddLifecycleEvent(this);
        }

        /// <summary>
        /// Unregisters from the page view, lets the model clean up, and destroys the preview.
        /// </summary>
        private void OnDestroy() {
            pageView.RemoveLifecycleEvent(this);
            model.OnDestroy();
            preview.Destroy();
        }
    }
}
