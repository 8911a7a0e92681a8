/*
 * Drives an equipment list page in a status menu with six category tabs: one for costumes and five
 * for accessory parts. Initialize builds the tab table and the category panels, then wires
 * controller shoulder keys, cancel and list-update events. Tab buttons are built lazily when a tab
 * is first shown and redrawn only after a list update marks the tabs dirty. Each button gets
 * reactive subscriptions for selection, submit, equipment changes, open dialogs, the confirmed
 * state and the coin count. Submitting an unowned item opens an unlock dialog, and submitting an
 * owned item toggles it on or off. SetModel must be called before Initialize, which reads the
 * status panel model at once.
 */
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using Cinemachine;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityScreenNavigator.Runtime.Core.Modal;
using UnityScreenNavigator.Runtime.Core.Page;
using UniRx;
using UnityEngine.EventSystems;
using UnityEngine.Localization.Settings;
using Zenject;

namespace Gardador.SBW
{
    public class EquipmentListPresenter : BasePagePresenter
    {
        /// <summary>
        /// Passed to cancelTimer.Start on every submit; the cancel key is ignored while that timer
        /// is active, so a quick double press does not also leave the page.
        /// </summary>
        [SerializeField]
        private float cancelIntervalTime = 0.5f;
        
        [SerializeField]
        private EquipmentListPageView pageView;

        [Inject]
        private IStatusModelSetter statusModel;

        /// <summary>
        /// Given through SetModel rather than injected; Initialize, the input filters and every
        /// button callback read it, so it must be set before Initialize runs.
        /// </summary>
        private IStatusPanelModelSetter statusPanelModel;
        
        /// <summary>
        /// Its token is handed to ResetButtonList and to the unlock call made from the dialog.
        /// </summary>
        private readonly CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();
        
        /// <summary>
        /// Holds every per-button subscription created in InitButton; it is cleared only in
        /// OnDestroy, because the buttons are built once and reused.
        /// </summary>
        private readonly CompositeDisposable buttonsDisposables = new CompositeDisposable();
        
        private PageContainer mainPageContainer;
        
        private ModalContainer statusModalContainer;
        
        private PageContainer subPageContainer;
        
        /// <summary>
        /// The item under the cursor, set by any tab's select callback; SelectTabButton uses it to
        /// put the cursor back after a dialog or a list update.
        /// </summary>
        private ItemID lastSelectItemID;
        
        /// <summary>
        /// Localization entry keys used for the unlock dialog message and for the locked-item texts
        /// on the name panel and the buttons.
        /// </summary>
        private static readonly string DialogMessageEntryKey = "Costume_Unlock";

        private static readonly string EquipmentLockedIconEntryKey = "Costume_LockedIcon";
        private static readonly string EquipmentWorldClearUnlockEntryKey = "Equipment_WorldClearUnlock";
        private static readonly string EquipmentGetStageEntryKey = "Equipment_GetStage";

        /// <summary>
        /// One entry per tab, kept in the order left and right cycling walks through: costume at 0,
        /// then head, face, neck, hand and foot.
        /// </summary>
        private TabViewContent[] tabViewContents;

        private InternalTimer cancelTimer;

        /// <summary>
        /// Per-tab bookkeeping: which category the tab shows, the buttons built for it, and whether
        /// those buttons need a redraw.
        /// </summary>
        private class TabViewContent
        {
            /// <summary>
            /// Set by ResetButtonList for all tabs; UpdateTabPageView redraws a tab only while this
            /// is true, then clears it.
            /// </summary>
            public bool dirty = false;

            private EquipmentType equipmentType;
            public EquipmentType EquipmentType => equipmentType;
            
            private AccessoryParts accessoryParts;
            public AccessoryParts AccessoryParts => accessoryParts;

            /// <summary>
            /// Filled once, in display order, when the tab's buttons are first created; later
            /// redraws read it by the same index as the item list.
            /// </summary>
            public List<IEquipmentListButtonSetter> buttonList = new List<IEquipmentListButtonSetter>();

            public TabViewContent(EquipmentType equipmentType, AccessoryParts accessoryParts)
            {
                this.equipmentType = equipmentType;
                this.accessoryParts = accessoryParts;
            }
        }

        private TabViewContent FindTabViewContent(EquipmentType equipmentType, AccessoryParts accessoryParts)
        {
            // Throws if Initialize has not yet filled tabViewContents or the computed index falls
            // outside it.
            return tabViewContents[TabViewIndex(equipmentType, accessoryParts)];
        }
        /// <summary>
        /// Costume maps to 0; an accessory uses its AccessoryParts value directly. This relies on
        /// Head to Foot having the values that match positions 1 to 5 in tabViewContents.
        /// </summary>
        private int TabViewIndex(EquipmentType equipmentType, AccessoryParts accessoryParts)
        {
            if (equipmentType == EquipmentType.Costume)
            {
                return 0;
            }
            else
            {
                return (int)accessoryParts;
            }
        }

        public void SetModel(IStatusPanelModelSetter model)
        {
            statusPanelModel = model;
        }

        public override void DidPushEnter()
        {
            // 移動時にフレーム色がおかしい問題の回避
            pageView.FindTabView(EquipmentType.Costume, AccessoryParts.Unknown);
        }

        public override void DidPopEnter()
        {
            // 移動時にフレーム色がおかしい問題の回避
            pageView.FindTabView(EquipmentType.Costume, AccessoryParts.Unknown);
        }

        /// <summary>
        /// A coroutine; the work after the WaitWhile runs only once the panel model reports that
        /// input setup is done.
        /// </summary>
        public override IEnumerator Initialize()
        {           
            mainPageContainer = PageContainer.Find(statusModel.MainPageContainerKey);
            statusModalContainer = ModalContainer.Find(statusModel.StatusMenuKeyData.StatusModalContainerKey);
            subPageContainer = statusPanelModel.StatusPageContainer;

            // Stops before tabViewContents is built, so OnDestroy has to tolerate a null table.
            if (statusModel.EquipmentItems[0] == null)
            {
                Debug.LogError("コスチュームのデータがありません");
                yield break;
            }

            tabViewContents = new TabViewContent[]
            {
                new TabViewContent(EquipmentType.Costume, AccessoryParts.Unknown),
                new TabViewContent(EquipmentType.Accessory, AccessoryParts.Head),
                new TabViewContent(EquipmentType.Accessory, AccessoryParts.Face),
                new TabViewContent(EquipmentType.Accessory, AccessoryParts.Neck),
                new TabViewContent(EquipmentType.Accessory, AccessoryParts.Hand),
                new TabViewContent(EquipmentType.Accessory, AccessoryParts.Foot),
            };

            // Category panels are created in the same order as tabViewContents, so panel order and
            // tab index match.
            CreatePanel(EquipmentType.Costume);
            CreatePanel(EquipmentType.Accessory, AccessoryParts.Head);
            CreatePanel(EquipmentType.Accessory, AccessoryParts.Face);
            CreatePanel(EquipmentType.Accessory, AccessoryParts.Neck);
            CreatePanel(EquipmentType.Accessory, AccessoryParts.Hand);
            CreatePanel(EquipmentType.Accessory, AccessoryParts.Foot);

            // コントローラーサポート
            statusPanelModel.UIActions.ControllerSupportKeyL.PerformedAsObservable().TakeUntilDestroy(this)
                .Where(_ => IsEnableInput())
                .Subscribe(_ =>
                {
                    // Steps one tab left and wraps: from 0 it goes to 5, and from 3 it goes to 2.
                    int index = statusPanelModel.SelectCategoryIndex.Value <= 0 ? tabViewContents.Length - 1 : statusPanelModel.SelectCategoryIndex.Value - 1;
                    statusPanelModel.SetSelectCategoryIndex(index);
                    ChangeCategory();
                });

            // コントローラーサポート
            statusPanelModel.UIActions.ControllerSupportKeyR.PerformedAsObservable().TakeUntilDestroy(this)
                .Where(_ => IsEnableInput())
                .Subscribe(_ =>
                {
                    // Steps one tab right and wraps: from 5 it goes to 0, and from 2 it goes to 3.
                    int index = statusPanelModel.SelectCategoryIndex.Value >= tabViewContents.Length - 1 ? 0 : statusPanelModel.SelectCategoryIndex.Value + 1;
                    statusPanelModel.SetSelectCategoryIndex(index);
                    ChangeCategory();
                });

            // キャンセルキー
            statusPanelModel.UIActions.Cancel.PerformedAsObservable().TakeUntilDestroy(this)
                .Where(_ => IsEnableInput())
                .Where(_ => cancelTimer.IsActive == false)
                .Subscribe(_ =>
                {
                    Sound.SE.CancelA();
                    subPageContainer.Pop(true);
                });

            // The list-update subscription and the first tab selection are put off until the
            // panel's input is ready.
            yield return new WaitWhile(() => statusPanelModel.IsSetupInput == false);

            // リスト更新時
            statusModel.OnUpdateList.TakeUntilDestroy(this)
                .Subscribe(_ => ResetButtonList(cancellationTokenSource.Token).Forget());

            // Always opens on the costume tab, without moving focus to its buttons because the
            // first argument is false.
            statusPanelModel.SetSelectCategoryIndex(0);
            SelectPanel(false, EquipmentType.Costume, AccessoryParts.Unknown);
            
            // The name panel is hidden after SelectPanel, which may have shown it, so nothing is
            // shown until a button is selected.
            pageView.NamePanel.Hide();
        }

        /// <summary>
        /// Called after SelectCategoryIndex has already been moved; reads the new index and shows
        /// that tab with focus on its buttons.
        /// </summary>
        private void ChangeCategory()
        {
            Sound.SE.CursorB();
            TabViewContent tabViewContent = tabViewContents[statusPanelModel.SelectCategoryIndex.Value];
            SelectPanel(true, tabViewContent.EquipmentType, tabViewContent.AccessoryParts);
        }

        /// <summary>
        /// Resolves the item shown at a button position from the model's cached list for that
        /// category, so the result follows the current cache rather than the item the button was
        /// built for. Any other equipment type yields null.
        /// </summary>
        private ItemData FindItemDataFromButtonIndex(EquipmentType equipmentType, AccessoryParts accessoryParts, int buttonIndex)
        {
            if (equipmentType == EquipmentType.Costume)
            {
                return statusModel.GetCachedShowedCostumeItemData()[buttonIndex];
            }
            else if (equipmentType == EquipmentType.Accessory)
            {
                return statusModel.GetCachedShowedAccessoryItemData(accessoryParts)[buttonIndex];
            }

            return null;
        }

        /// <summary>
        /// Builds or refreshes one tab's buttons. On the first call the tab view has no buttons, so
        /// one is created per item and each is initialised and drawn. On later calls the buttons
        /// are redrawn only when the tab is dirty. The dirty path indexes buttonList by the current
        /// item count, so it reuses the button objects made the first time.
        /// </summary>
        private void UpdateTabPageView(EquipmentType equipmentType, AccessoryParts accessoryParts)
        {
            var tabView = FindOrCreateTabView(equipmentType, accessoryParts);

            int itemLength = GetItemLength(equipmentType, accessoryParts);

            TabViewContent tabViewContent = FindTabViewContent(equipmentType, accessoryParts);

            System.Collections.Generic.IReadOnlyList<IUIButtonSetter> buttons;
            if (tabView.ScrollView.Buttons.Count <= 0)
            {
                // 初期化: 何もボタンを作っていないなら全て作る
                buttons = tabView.CreateButtons(itemLength);
                for (int i = 0; i < itemLength; i++)
                {
                    var button = buttons[i].GameObject.GetComponent<IEquipmentListButtonSetter>();
                    
                    // InitButton subscribes before UpdateButton draws, and both take the button
                    // index that all later lookups use.
                    InitButton(tabView, i, button, equipmentType, accessoryParts);
                    
                    UpdateButton(tabView, i, button, equipmentType, accessoryParts);
                    
                    tabViewContent.buttonList.Add(button);
                }
                tabViewContent.dirty = false;
            }
            else
            {
                if (tabViewContent.dirty)
                {
                    for (int i = 0; i < itemLength; i++)
                    {
                        UpdateButton(tabView, i, tabViewContent.buttonList[i], equipmentType, accessoryParts);
                    }
                    tabViewContent.dirty = false;
                }
            }
        }

        /// <summary>
        /// Asks the page view for the tab view on every call and hooks its scroll view to the
        /// panel's multiplayer event system each time.
        /// </summary>
        private IEquipmentListTabViewSetter FindOrCreateTabView(EquipmentType equipmentType, AccessoryParts accessoryParts = AccessoryParts.Unknown)
        {
            var tabView = pageView.CreateTabView(equipmentType, accessoryParts);
            tabView.ScrollView.SetMultiplayerEventSystem(statusPanelModel.MultiplayerEventSystem);
            return tabView;
        }

        // リストを再設定
        private async UniTask ResetButtonList(CancellationToken token)
        {
            // Every tab is marked dirty, but only the visible one is redrawn now; the others are
            // redrawn when SelectPanel next shows them.
            for (int i = 0; i < tabViewContents.Length; i++)
            {
                tabViewContents[i].dirty = true;
            }

            // 表示更新
            var tabViewContent = tabViewContents[statusPanelModel.SelectCategoryIndex.Value];
            // Passes false, so the tab is redrawn without moving focus onto it.
            SelectPanel(false, tabViewContent.EquipmentType, tabViewContent.AccessoryParts);

            // アイテム解放ダイアログ表示中 or 解放後の演出中なら待機する
            await UniTask.WaitWhile(() => statusModalContainer.Modals.Count > 0 || statusModalContainer.IsInTransition, PlayerLoopTiming.Update, token);
         
            // Runs only after all dialogs are closed and the modal container has left its
            // transition, so the restored cursor is not taken by a dialog.
            SelectTabButton();
        }
        
        /// <summary>
        /// Adds one category panel to the page. The icon sprite loads asynchronously with a token
        /// tied to this object's lifetime, and is not applied if the object was destroyed
        /// meanwhile. The panel starts with its badge, icon colour, selection frame and name text
        /// all turned off.
        /// </summary>
        private void CreatePanel(EquipmentType equipmentType, AccessoryParts accessoryParts = AccessoryParts.Unknown)
        {
            var panel = pageView.CreateCategoryPanel();
            panel.SetType(equipmentType, accessoryParts);
            
            var iconSpriteRequestAsset = statusModel.EquipmentCategoryPanelsData;
            UniTask.Action(async (CancellationToken cancellationToken) =>
            {
                var sprite = await iconSpriteRequestAsset.GetIconSpriteAsync(equipmentType, accessoryParts);

                if (cancellationToken.IsCancellationRequested)
                {
                    return;
                }
                
                panel.SetIcon(sprite);
            }, this.GetCancellationTokenOnDestroy()).Invoke();

            // 言語表記
            string entryKey = iconSpriteRequestAsset.GetNameEntryKey(equipmentType, accessoryParts);
            panel.SetEntry(entryKey);
            
            panel.SetEnableBadgeImage(false);
            panel.SetIconColor(false);
            panel.SetEnableSelectionFrame(false);
            panel.SetEnableNameText(false);
        }

        /// <summary>
        /// Fills the shared name panel for the selected item. A locked item gets its
        /// unlock-condition text and, if the item is placed in a stage, the stage text; when both
        /// apply, the stage text is set second. An unlocked item uses an entry key made of the item
        /// ID's string form plus "_Name".
        /// </summary>
        private void SetButtonLabelEntry(ItemID itemID)
        {
            // ロック中： コスチュームの名前の代わりに、解除条件と場所を表示
            if (statusModel.IsLockedItem(itemID))
            {
                if (statusModel.ShopItemRepository.TryGetUnlockCondition(itemID, out var unlockConditionData))
                {
                    var variables = new Dictionary<string, object>()
                    {
                        { "0", unlockConditionData.UnlockClearWorld }
                    };
                    
                    pageView.NamePanel.SetEntry(EquipmentWorldClearUnlockEntryKey, variables);
                }

                if (statusModel.ItemPlacementResolver.IsPlacementItem(itemID))
                {
                    var placementData = statusModel.ItemPlacementResolver.GetPlacementData(itemID);
                    var variables = new Dictionary<string, object>()
                    {
                        { "0", placementData.World },
                        { "1", placementData.Stage }
                    };
                    
                    pageView.NamePanel.SetEntry(EquipmentGetStageEntryKey, variables);
                }
            }
            else
            {
                pageView.NamePanel.SetEntry($"{itemID}_Name", null);
            }
        }

        /// <summary>
        /// Redraws one button from the item now at its index: badge, icon, close and lock panels,
        /// price, locked text and equipped frame. It also moves the scroll view's selected index to
        /// this button when the player has the item equipped. Within one pass, the last equipped
        /// item found in the loop wins.
        /// </summary>
        private void UpdateButton(IEquipmentListTabViewSetter tabView, int buttonIndex, IEquipmentListButtonSetter button, EquipmentType equipmentType, AccessoryParts accessoryParts)
        {
            button.SetPanelFrameColor(false);

            ItemData itemData = FindItemDataFromButtonIndex(equipmentType, accessoryParts, buttonIndex);

            // 未所持の場合、バッジを点ける
            bool hasItem = statusModel.ItemConditionRepository.HasItem(itemData.ID);
            bool isItemConfirmed = statusModel.ItemConditionRepository.IsItemConfirmed(itemData.ID);
            // Turns the badge on only when the item is owned and not yet confirmed; an unowned
            // item gets no badge.
            button.SetEnableBadge(hasItem && !isItemConfirmed);

            // async操作中にオブジェクト消えても大丈夫なように
            var token = this.GetCancellationTokenOnDestroy();
            UniTask.Action(async (CancellationToken cancellationToken) =>
            {
                // NOTE: COSTUME_EXCLUSIVE-19496 対策
                await UniTask.DelayFrame(buttonIndex);

                var sprite = await statusModel.GetIconSpriteAsync(itemData.ID);

                if (cancellationToken.IsCancellationRequested)
                {
                    return;
                }

                button.EquipmentPanel.SetIconSprite(sprite);
            }, token).Invoke();
            
            button.EquipmentPanel.SetEnableFrame(false);
            button.EquipmentPanel.SetEnableEquipmentImage(false);

            // ロック中の場合、ロックパネルを表示
            button.SetActiveClosePanel(!hasItem);

            bool isLocked = statusModel.IsLockedItem(itemData.ID);
            button.SetActiveLockPanel(isLocked);
            
            // 価格表示
            int price = statusModel.ShopItemRepository.GetPrice(itemData.ID);
            button.SetPriceText(price);

            SetLockedButtonText(button, itemData.ID);

            int playerID = statusPanelModel.PlayerID;
            if (statusModel.HasEquipment(playerID, itemData.ID))
            {
                tabView.ScrollView.SetSelectIndex(buttonIndex);
            }

            UpdateFrame(button, itemData.ID);
        }

        /// <summary>
        /// Wires one button's reactive behaviour; it runs once per button for the page's lifetime.
        /// The equipment slot is captured for the player ID at this moment. Every callback looks
        /// the item up again by button index, so after a list update it acts on whatever item now
        /// sits at that position.
        /// </summary>
        private void InitButton(IEquipmentListTabViewSetter tabView, int buttonIndex,
            IEquipmentListButtonSetter button, EquipmentType equipmentType, AccessoryParts accessoryParts = AccessoryParts.Unknown)
        {
            int playerID = statusPanelModel.PlayerID;

            EquipmentSlot playerEquipment = statusModel.PlayerEquipmentSlotList.GetEquipmentSlot(playerID);

            // カーソル選択
            button.Button.OnSelectCallback.Where(_ => !statusModalContainer.IsInTransition && statusModalContainer.Modals.Count == 0)
                .Subscribe(_ =>
                {
                    ItemData itemData = FindItemDataFromButtonIndex(equipmentType, accessoryParts, buttonIndex);

                    bool isLocked = statusModel.IsLockedItem(itemData.ID);
                    // Selecting marks an unlocked item confirmed, which clears its badge through
                    // the observer below; a locked item is set to unconfirmed.
                    statusModel.ItemConditionRepository.SetIsItemConfirmed(itemData.ID, !isLocked);

                    pageView.NamePanel.Hide();
                    SetButtonLabelEntry(itemData.ID);
                    pageView.NamePanel.SetPosition(button.NamePanelRoot, statusModel.CursorDuration);
                    pageView.NamePanel.Show();

                    lastSelectItemID = itemData.ID;

                    tabView.ScrollView.SetSelectIndex(buttonIndex);
                    tabView.ScrollView.Scroll(buttonIndex, true);
                })
                .AddTo(buttonsDisposables);

            button.Button.OnDeselectCallback.Where(_ => IsEnableInput()).Subscribe(_ => { Sound.SE.CursorB(); })
                .AddTo(buttonsDisposables);

            // 決定ボタン
            button.Button.OnSubmitCallback.Where(_ => IsEnableInput())
                .Subscribe(_ =>
                {
                    ItemData itemData = FindItemDataFromButtonIndex(equipmentType, accessoryParts, buttonIndex);
                    OnSubmitButton(playerEquipment, itemData, statusModalContainer, cancellationTokenSource.Token);
                })
                .AddTo(buttonsDisposables);

            // Each of the four equipment events redraws this button's frame, so every button in
            // every built tab checks itself on any equip or unequip.
            playerEquipment.OnSetCostume.Subscribe(
                (_) =>
                {
                    UpdateFrame(button, FindItemDataFromButtonIndex(equipmentType, accessoryParts, buttonIndex).ID);
                }).AddTo(buttonsDisposables);
                
            playerEquipment.OnRemoveCostume.Subscribe(
                (_) =>
                {
                    UpdateFrame(button, FindItemDataFromButtonIndex(equipmentType, accessoryParts, buttonIndex).ID);
                }).AddTo(buttonsDisposables);

            playerEquipment.OnSetAccessory.Subscribe(
                (_) =>
                {
                    UpdateFrame(button, FindItemDataFromButtonIndex(equipmentType, accessoryParts, buttonIndex).ID);
                }).AddTo(buttonsDisposables);

            playerEquipment.OnRemoveAccessory.Subscribe(
                (_) =>
                {
                    UpdateFrame(button, FindItemDataFromButtonIndex(equipmentType, accessoryParts, buttonIndex).ID);
                }).AddTo(buttonsDisposables);
                     
            // Captured per button and shared by the modal observer below, which saves and restores
            // the button's enabled state across dialogs.
            bool prevEnable = button.Button.IsEnable;
            bool disabledByModal = false;
            
            // アラートダイアログ表示中or入場演出中の場合は入力を禁止する
            statusModalContainer.ObserveEveryValueChanged(x => x.Modals.Count)
                .Where(_ => this.gameObject.activeInHierarchy)
                .Skip(1)
                .Subscribe(count =>
                {
                    if (count > 0)
                    {
                        // Saved only when the first dialog opens, not again when a second one
                        // opens over it.
                        if (!disabledByModal)
                        {
                            prevEnable = button.Button.IsEnable;
                            disabledByModal = true;
                        }
                        button.Button.SetEnable(false);
                    }
                    else
                    {
                        button.Button.SetEnable(prevEnable);
                        disabledByModal = false;
                    }
                })
                .AddTo(buttonsDisposables);

            // Polls the confirmed flag of the item at this index each frame and redraws the badge
            // only when the flag changes.
            statusModel.ItemConditionRepository.ObserveEveryValueChanged(itemConditionRepository => itemConditionRepository.IsItemConfirmed(FindItemDataFromButtonIndex(equipmentType, accessoryParts, buttonIndex).ID))
                .Subscribe(isItemConfirmed =>
                {
                    ItemID itemID = FindItemDataFromButtonIndex(equipmentType, accessoryParts, buttonIndex).ID;
                    // 未所持の場合、バッジを点ける
                    bool hasItem = statusModel.ItemConditionRepository.HasItem(itemID);
                    button.SetEnableBadge(hasItem && !isItemConfirmed);
                })
                .AddTo(buttonsDisposables);

            // 所持コイン数が変更された際のテキスト色を変更する
            statusModel.SushiCoinHolder.Count.Subscribe(count =>
            {
                int price = statusModel.ShopItemRepository.GetPrice(FindItemDataFromButtonIndex(equipmentType, accessoryParts, buttonIndex).ID);
                if (statusPanelModel.IsPlayerPurchasable == false)
                {
                    button.SetPriceTextColorUnpurchasablePlayer();
                }
                else if (count < price)
                {
                    button.SetPriceTextColorUnpurchasableCoinShortage();
                }
                else
                {
                    button.SetPriceTextColorPurchasable();
                }
            }).AddTo(buttonsDisposables);
        }

        /// <summary>
        /// The frame and the equipped image are both driven by whether this panel's player has the
        /// item equipped.
        /// </summary>
        private void UpdateFrame(IEquipmentListButtonSetter button, ItemID itemID)
        {
            bool isActive = statusModel.HasEquipment(statusPanelModel.PlayerID, itemID);
            IEquipmentPanelSetter panel = button.EquipmentPanel;
            panel.SetEnableFrame(isActive);
            panel.SetEnableEquipmentImage(isActive);
        }

        /// <summary>
        /// Shows a tab. When the first argument is false, the tab views are made active without
        /// sending focus to the tab's button.
        /// </summary>
        private void SelectPanel(bool isSelectActivePanelButton, EquipmentType equipmentType, AccessoryParts accessoryParts)
        {
            // 所持アイテム数が0のパネルでは名前を表示しない
            if (GetItemLength(equipmentType, accessoryParts) > 0)
            {
                pageView.NamePanel.Show();
            }
            else
            {
                pageView.NamePanel.Hide();
            }

            UpdateTabPageView(equipmentType, accessoryParts);
            pageView.SetActiveTabViews(isSelectActivePanelButton, equipmentType, accessoryParts);
            pageView.SelectPanel(equipmentType, accessoryParts);
        }
        
        /// <summary>
        /// Returns 0 for any type other than costume or accessory, which also hides the name panel
        /// in SelectPanel.
        /// </summary>
        private int GetItemLength(EquipmentType equipmentType, AccessoryParts accessoryParts)
        {
            switch (equipmentType)
            {
                case EquipmentType.Costume:
                    return statusModel.GetCachedShowedCostumeItemData().Length;
                case EquipmentType.Accessory:
                    return statusModel.GetCachedShowedAccessoryItemData(accessoryParts).Length;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Puts the cursor on the remembered item in the current tab. If that item is not in this
        /// tab's list, for example because it was selected in another tab, FindIndex returns -1 and
        /// the first button is used.
        /// </summary>
        private void SelectTabButton()
        {
            TabViewContent tabViewContent = tabViewContents[statusPanelModel.SelectCategoryIndex.Value];
            var scrollView = pageView.FindTabView(tabViewContent.EquipmentType, tabViewContent.AccessoryParts).ScrollView;
            int selectIndex = 0;
            if (tabViewContent.EquipmentType == EquipmentType.Costume)
            {
                selectIndex = System.Array.FindIndex(statusModel.GetCachedShowedCostumeItemData(),
                    item => item.ID == lastSelectItemID);
            }
            else
            {
                selectIndex = System.Array.FindIndex(statusModel.GetCachedShowedAccessoryItemData(tabViewContent.AccessoryParts),
                    item => item.ID == lastSelectItemID);
            }

            if (selectIndex < 0)
            {
                Debug.Log($"SelectTabButton lastSelectItemID not find. lastSelectItemID={lastSelectItemID}");
                selectIndex = 0;
            }
            scrollView.SelectButton(selectIndex);
        }

        /// <summary>
        /// Starts the cancel guard, then branches on ownership. An unowned item opens the unlock
        /// dialog only when the player can purchase, has at least the price in coins and the item
        /// is not locked; otherwise it only plays a sound. Both dialog answers restore the cursor,
        /// and on yes the same happens after the unlock. An owned item is toggled on or off,
        /// checking the equipped state before the change.
        /// </summary>
        private void OnSubmitButton(EquipmentSlot playerEquipment, ItemData itemData, ModalContainer modalContainer, CancellationToken token)
        {
            // ボタン連打対策: 決定時に 500ms 間、カーソル入力を受け付けないように
            this.cancelTimer.Start(this.cancelIntervalTime);

            ItemID id = itemData.ID;

            // 未所持状態 -> ロック解除 or 購入
            if (!statusModel.ItemConditionRepository.HasItem(id))
            {
                int coinAmount = statusModel.ShopItemRepository.GetPrice(id);

                // Strictly greater than, so having exactly the price counts as enough.
                bool isCoinShortage = coinAmount > statusModel.SushiCoinHolder.Count.Value;
                bool isLocked = statusModel.IsLockedItem(id);
                
                // 操作を行えるプレイヤーがオフラインプレイヤーの場合、購入不能
                bool cannotPurchase = !this.statusPanelModel.IsPlayerPurchasable;
                
                if (cannotPurchase || isCoinShortage || isLocked)
                {
                    Sound.SE.CancelB();
                }
                else
                {
                    Sound.SE.DecidedB();
                    modalContainer.Push(statusModel.YesNoDialogUIKeyData.UnlockDialogViewKey, true, modal =>
                    {
                        var model = new UnlockDialogModel
                        {
                            MessageEntryKey = DialogMessageEntryKey,
                            PageContainerKey = statusModel.MainPageContainerKey,
                            ModalContainerKey = statusModel.StatusMenuKeyData.StatusModalContainerKey,
                            MultiplayerEventSystem = statusPanelModel.MultiplayerEventSystem,
                            OnYes = () =>
                            {
                                statusModel.Unlock(
                                                   itemData,
                                                   statusPanelModel.InputActionMapSwitcher,
                                                   mainPageContainer,
                                                   token,
                                                   SelectTabButton)
                                           .Forget();
                            },
                            OnNo = SelectTabButton
                        };
                        model.SetPrice(coinAmount);
                        model.SetInputActionMapSwitcher(statusPanelModel.InputActionMapSwitcher);
                        modal.GetComponent<UnlockDialogPresenter>().SetModel(model);
                    }, true);
                }
                return;
            }

            // 所持状態 -> 装備状態
            Sound.SE.DecidedB();
            int playerID = statusPanelModel.PlayerID;
            if (statusModel.ItemDataRepository.GetItemData(id) is EquipmentAccessoryItemData accessoryItemData)
            {
                if (statusModel.HasEquipment(playerID, id))
                {
                    playerEquipment.RemoveAccessory(accessoryItemData.Parts);
                }
                else
                {
                    playerEquipment.SetAccessory(accessoryItemData);
                }

                // Any accessory submit, whether equipping or removing, also takes off the costume.
                playerEquipment.RemoveCostume();
            }

            // Looked up a second time; an item that is neither accessory nor costume only plays
            // the sound.
            if (statusModel.ItemDataRepository.GetItemData(id) is EquipmentCostumeItemData costumeItemData)
            {
                if (statusModel.HasEquipment(playerID, id))
                {
                    playerEquipment.RemoveCostume();
                }
                else
                {
                    playerEquipment.SetCostume(costumeItemData);
                }
            }
        }

        /// <summary>
        /// Sets the button's locked text from the unlock condition and then from the stage
        /// placement, using the same entry key with the world as variable "0"; when both apply, the
        /// placement is set second.
        /// </summary>
        private void SetLockedButtonText(IEquipmentListButtonSetter button, ItemID itemID)
        {
            // ロック中： コスチュームの名前の代わりに、解除条件と場所を表示
            if (statusModel.ShopItemRepository.TryGetUnlockCondition(itemID, out var unlockCondition))
            {
                var variables = new Dictionary<string, object>()
                {
                    { "0", unlockCondition.UnlockClearWorld }
                };

                button.SetEntryUnlockConditionsText(EquipmentLockedIconEntryKey, variables);
            }

            if (statusModel.ItemPlacementResolver.IsPlacementItem(itemID))
            {
                var placementData = statusModel.ItemPlacementResolver.GetPlacementData(itemID);
                var variables = new Dictionary<string, object>()
                {
                    { "0", placementData.World }
                };

                button.SetEntryUnlockConditionsText(EquipmentLockedIconEntryKey, variables);
            }
        }

        /// <summary>
        /// Input counts only when no page or modal container is in transition, no dialog is open
        /// and this object is active in the hierarchy.
        /// </summary>
        private bool IsEnableInput()
        {
            return !subPageContainer.IsInTransition &&
                   !mainPageContainer.IsInTransition &&
                   !statusModalContainer.IsInTransition &&
                   statusModalContainer.Modals.Count <= 0 &&
                   this.gameObject.activeInHierarchy;
        }
        
        private void Awake()
        {
            // The timer is built here and ticked in Update; without that tick IsActive would never
            // end and cancel would stay blocked.
            this.cancelTimer = new(this);
            pageView.AddLifecycleEvent(this);
        }
        
        
        private void Update()
        {
            this.cancelTimer.Update();
        }

        private void OnDestroy()
        {
            pageView.RemoveLifecycleEvent(this);
            
            // Disposes all button subscriptions so the polling observers stop with the page.
            buttonsDisposables?.Clear();

            // Null when Initialize stopped early or never ran.
            if (tabViewContents == null)
            {
                return;
            }

            for (int i = 0; i < tabViewContents.Length; i++)
            {
                tabViewContents[i].buttonList.Clear();
            }
        }
    }
}
