/*
 * Presents the ability list for one player's status panel and wires each ability button to the
 * player's ability slots. Initialize waits for SetModel. It then builds localized labels for
 * worlds 0 to 7 and finds the page and modal containers. Once input is set up, it builds the
 * buttons, selects the current entry and subscribes to list updates and Cancel. SetupButton binds
 * each button to its item: lock and close panels, price colour against the coin count, the
 * new-item badge, select and submit handling, and disabling while dialogs are open. Submitting an
 * unowned item opens an unlock dialog. Submitting an owned item equips, swaps or removes it in the
 * selected slot. Nearly every reaction passes through IsEnableInput, which blocks input during
 * container transitions and while any modal is open.
 */
#nullable enable

using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Cysharp.Threading.Tasks;
using UniRx;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Tables;
using UnityScreenNavigator.Runtime.Core.Modal;
using UnityScreenNavigator.Runtime.Core.Page;
using Zenject;

namespace Gardador.SBW
{
    public class AbilityListMenuPresenter : BasePagePresenter
    {
        private readonly CancellationTokenSource cancellationTokenSource = new();
        /// <summary>
        /// Holds every per-button subscription. It is cleared at the start of SetupButtons, so a
        /// rebuild replaces the handlers instead of stacking them.
        /// </summary>
        private readonly CompositeDisposable buttonsDisposables = new();
            
        [SerializeField] private AbilityListMenuPageView pageView = default!;

        [Inject] private IStatusModelSetter statusModel = default!;
        [Inject] private IStageSelectMapPlayerList playerList = default!;
        
        private static readonly string DialogMessageEntryKey = "Ability_Unlock";
        
        private static readonly string AbilityLockedIconEntryKey = "Ability_LockedIcon";
        
        private static readonly string AbilityWorldClearUnlockEntryKey = "Ability_Lock_Description";
        
        private static readonly string AbilityGetStageEntryKey = "Ability_GetStage_Description";
        
        private static readonly string AbilityLockNameEntryKey = "Ability_Lock_Name";

        /// <summary>
        /// Indexed directly by world number in SetLockedButtonText. It holds one label each for
        /// worlds 0 through 7.
        /// </summary>
        private List<string> worldNumberTexts = new();

        private IStatusPanelModelSetter statusPanelModel = default!;
        private PageContainer mainPageContainer = default!;
        private ModalContainer statusModalContainer = default!;
        private PageContainer subPageContainer = default!;

        public void SetModel(IStatusPanelModelSetter model)
        {
            statusPanelModel = model;
        }

        public override IEnumerator Initialize()
        {
            // SetModel must be called before initialization can go on. The check is polled once
            // per frame.
            yield return new WaitWhile(() => statusPanelModel == null);
            
            worldNumberTexts.Clear();
            // Each label formats the same entry with argument "0" set to the world number. For
            // example, i = 3 produces the locked-icon text for world 3.
            for (int i = 0; i < 8; i++)
            {
                var dict = new Dictionary<string, object> { { "0", i} };
                var localizeString = new LocalizedString("MenuText", AbilityLockedIconEntryKey);
                localizeString.Arguments = new object[] { dict };
                string text = localizeString.GetLocalizedString();
                worldNumberTexts.Add(text);
            }
            
            pageView.ScrollView.SetMultiplayerEventSystem(statusPanelModel.MultiplayerEventSystem);

            mainPageContainer = PageContainer.Find(statusModel.MainPageContainerKey);
            statusModalContainer = ModalContainer.Find(statusModel.StatusMenuKeyData.StatusModalContainerKey);
            subPageContainer = statusPanelModel.StatusPageContainer;
            
            // アビリティのデータがないとき
            if (statusModel.GetCachedShowedAbilityData().FirstOrDefault() is null)
            {
                Debug.LogError("アビリティのデータがありません");
                yield break;
            }
            
            yield return new WaitWhile(()=>!statusPanelModel.IsSetupInput);
            
            SetupButtons();
            // Picks the item at the index the scroll view currently holds, so the header matches
            // the selected cell from the start.
            var selectItemID = statusModel.GetCachedShowedAbilityData()[pageView.ScrollView.SelectButtonIndex.Value].ID;
            OnSelectButton(selectItemID);
            
            // Each list update rebuilds the buttons and restores the selection once no dialog is
            // open.
            statusModel.OnUpdateList
                .TakeUntilDestroy(this)
                .Subscribe(_ =>
                {
                    ResetButtonList(cancellationTokenSource.Token).Forget();
                });

            // Cancel plays a sound and pops this sub page, but only while input is enabled.
            statusPanelModel.UIActions.Cancel
                .PerformedAsObservable()
                .TakeUntilDestroy(this)
                .Where(_ => IsEnableInput())
                .Subscribe(_ =>
                {
                    Sound.SE.CancelA();
                    Close();
                });
        }

        /// <summary>
        /// ボタンの初期化
        /// </summary>
        private void SetupButtons()
        {
            // Clearing disposes the previous buttons' subscriptions before new ones are attached.
            buttonsDisposables?.Clear();

            var abilityDataArray = statusModel.GetCachedShowedAbilityData();
            // The view returns its existing buttons after the first call, and the loop below
            // indexes them by data position. The data array therefore must not be longer than the
            // list created first.
            var buttons = pageView.CreateButtons(abilityDataArray.Length);
            var abilitySlot = statusModel.PlayerAbilitySlotList.GetAbilitySlot(statusPanelModel.PlayerID);

            for (int buttonIndex = 0; buttonIndex < abilityDataArray.Length; buttonIndex++)
            {
                SetupButton(buttonIndex, buttons[buttonIndex], abilityDataArray[buttonIndex], abilitySlot);
            }
        }

        /// <summary>
        /// ボタンの初期化
        /// </summary>
        /// <param name="index">インデックス</param>
        /// <param name="button">ボタン</param>
        /// <param name="data">アビリティのデータ</param>
        /// <param name="abilitySlot">プレイヤーのアビリティスロット</param>
        private void SetupButton(int index, IAbilityListButtonSetter button, AbilityItemData data, AbilitySlot abilitySlot)
        {
            // 動的生成した時の表示バグ回避
            UniTask.Action(async (cancellationToken) =>
            {
                // Staggers icon loading by one frame per button. Button 0 loads at once, and
                // button 5 waits five frames.
                await UniTask.DelayFrame(index);
                var sprite = await statusModel.GetIconSpriteAsync(data.ID);
                // The token is cancelled when this object is destroyed. In that case the loaded
                // sprite is dropped.
                if (cancellationToken.IsCancellationRequested) return;
                button.SetPanelIconSprite(sprite);
            }, this.GetCancellationTokenOnDestroy())();
            
            UpdateButton(button, data.ID);
            var isLocked = statusModel.IsLockedItem(data.ID);
            var hasItem = statusModel.ItemConditionRepository.HasItem(data.ID);

            // A locked item shows the lock panel and cannot be selected. An unlocked but unowned
            // item shows the close panel and cannot be selected. An owned item hides both panels.
            if (isLocked)
            {
                button.SetActiveLockPanel(true);
                button.SetActiveClosePanel(false);
                button.SetDeactivateSelectablePanel();
            }
            else
            {
                button.SetActiveLockPanel(false);
                button.SetActiveClosePanel(!hasItem);
                if (!hasItem)
                {
                    button.SetDeactivateSelectablePanel();
                }
            }
            
            var price = statusModel.ShopItemRepository.GetPrice(data.ID);
            button.SetPriceText(price);
            SetLockedButtonText(button, data.ID);
            // The badge marks owned items that have not yet been confirmed. OnSelectButton
            // confirms an item once it is unlocked.
            button.SetEnableBadge(hasItem && !statusModel.ItemConditionRepository.IsItemConfirmed(data.ID));
            
            // 既にアビリティがセットされていたら選択状態にする
            if (statusPanelModel.SelectAbilityItemID == data.ID)
            {
                OnSelectButton(data.ID);
                pageView.ScrollView.SetSelectIndex(index);
            }

            // アビリティを装備した
            abilitySlot.OnSetAbility
                .Where(i => i == index)
                .Where(_=> IsEnableInput())
                .Subscribe(_ =>
                {
                    UpdateButton(button, data.ID);
                    Close();
                })
                .AddTo(buttonsDisposables);
            
            // アビリティを外した
            abilitySlot.OnRemoveAbility
                .Where(i => i == index)
                .Where(_=> IsEnableInput())
                .Subscribe(_ =>
                {
                    UpdateButton(button, data.ID);
                    Close();
                })
                .AddTo(buttonsDisposables);
            
            // Selecting a button updates the header and stored selection, then scrolls to the
            // button with animation.
            button.Button.OnSelectCallback
                .Where(_ => IsEnableInput())
                .Subscribe(_ =>
                {
                    OnSelectButton(data.ID);

                    pageView.ScrollView.SetSelectIndex(index);
                    pageView.ScrollView.Scroll(index, true);
                })
                .AddTo(buttonsDisposables);

            button.Button.OnDeselectCallback
                .Where(_ => IsEnableInput())
                .Subscribe(_ =>
                {
                    Sound.SE.CursorB();
                })
                .AddTo(buttonsDisposables);
            
            button.Button.OnSubmitCallback
                .Where(_ => IsEnableInput())
                .Subscribe(_ =>
                {
                    // Passes the shared token so that pending unlock work stops when this
                    // presenter is destroyed.
                    OnSubmitButton(button, abilitySlot, data, statusModalContainer, cancellationTokenSource.Token);
                })
                .AddTo(buttonsDisposables);
            
            // ダイアログ表示時にボタンを押せないようにする
            var prevEnable = button.Button.IsEnable;
            // The per-button state is captured by the modal watcher below.
            var disabledByModal = false;
            // Watches the modal count every frame while this object is active. Skip(1) drops the
            // first reading. Example: 0 to 1 saves the enabled state and disables the button, 1 to
            // 2 keeps the saved value, and 2 to 0 restores it.
            statusModalContainer
                .ObserveEveryValueChanged(x=>x.Modals.Count)
                .Where(_=>this.gameObject.activeInHierarchy)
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
                        // Restores the state saved when the first dialog opened, then rearms the
                        // save for the next dialog.
                        button.Button.SetEnable(prevEnable);
                        disabledByModal = false;
                    }
                })
                .AddTo(buttonsDisposables);
            
            // 新規購入時にバッジを非表示にする
            statusModel.ItemConditionRepository
                .ObserveEveryValueChanged(x => x.IsItemConfirmed(data.ID))
                .Subscribe(value =>
                {
                    // Ownership is read again whenever the confirmed flag changes. The badge shows
                    // only for an item that is owned but not yet confirmed.
                    var hasItem = statusModel.ItemConditionRepository.HasItem(data.ID);
                    button.SetEnableBadge(hasItem && !value);
                })
                .AddTo(buttonsDisposables);
            
            // The purchasable-player check comes before the coin check. With a price of 300, a
            // count of 250 gives the shortage colour, while 300 or more gives the purchasable
            // colour.
            statusModel.SushiCoinHolder.Count
                .Subscribe(count =>
                {
                    if (!statusPanelModel.IsPlayerPurchasable)
                    {
                        button.SetPriceTextColorUnpurchasablePlayer();
                        return;
                    }
                    
                    if (count < price)
                    {
                        button.SetPriceTextColorUnpurchasableCoinShortage();
                        return;
                    }
                    
                    button.SetPriceTextColorPurchasable();
                })
                .AddTo(buttonsDisposables);
        }

        private async UniTask ResetButtonList(CancellationToken token)
        {
            // Rebuilds the buttons at once. The selection is restored only after every modal has
            // closed and the container has stopped transitioning.
            SetupButtons();

            await UniTask.WaitWhile(() => statusModalContainer.Modals.Count > 0 || statusModalContainer.IsInTransition, cancellationToken:token);

            var selectIndex = pageView.ScrollView.SelectButtonIndex.Value;
            var abilityDataArray = statusModel.GetCachedShowedAbilityData();
            pageView.ScrollView.SelectButton(pageView.ScrollView.SelectButtonIndex.Value);
            // Reads the item at the stored index of the new data, so that index must still be in
            // range after the update.
            OnSelectButton(abilityDataArray[selectIndex].ID);
            pageView.ScrollView.SetSelectIndex(selectIndex);
            pageView.ScrollView.Scroll(selectIndex, false);
        }
        
        private void Close()
        {
            // Pops the status sub page with animation. Callers do not wait for it to finish.
            subPageContainer.Pop(true).ToUniTask().Forget();
        }
        
        private void OnSubmitButton(IAbilityListButtonSetter button, AbilitySlot playerAbility, AbilityItemData itemData, ModalContainer modalContainer , CancellationToken token)
        {
            var itemID = itemData.ID;
            if (!statusModel.ItemConditionRepository.HasItem(itemID))
            {
                // 解除ダイアログを表示
                var coinAmount = statusModel.ShopItemRepository.GetPrice(itemID);
                // Reselects the current button after the dialog. It runs on No and is also handed
                // to Unlock.
                System.Action reset = () =>
                {
                    pageView.ScrollView.SelectButton(pageView.ScrollView.SelectButtonIndex.Value);
                };
                // A locked item counts as a shortage even when coins suffice. A price of 500
                // against 400 coins plays the cancel sound and opens no dialog, while a price
                // equal to the coin count is allowed.
                var isShortage = coinAmount > statusModel.SushiCoinHolder.Count.Value || statusModel.IsLockedItem(itemID);
                if (!statusPanelModel.IsPlayerPurchasable || isShortage)
                {
                    Sound.SE.CancelB();
                    return;
                }
                
                Sound.SE.DecidedB();
                
                // The callback receives the pushed modal and hands its presenter a model carrying
                // the price, the message key, the container keys and the Yes and No actions.
                modalContainer.Push(statusModel.YesNoDialogUIKeyData.UnlockDialogViewKey, true, modal =>
                {
                    var model = new UnlockDialogModel
                    {
                        MessageEntryKey = DialogMessageEntryKey,
                        PageContainerKey = statusModel.MainPageContainerKey,
                        ModalContainerKey = statusModel.StatusMenuKeyData.StatusModalContainerKey,
                        OnYes = () =>
                        {
                            statusModel.Unlock(itemData, statusPanelModel.InputActionMapSwitcher, mainPageContainer, token, reset).Forget();
                        },
                        OnNo = () => reset(),
                        MultiplayerEventSystem = statusPanelModel.MultiplayerEventSystem,
                    };
                    model.SetPrice(coinAmount);
                    model.SetInputActionMapSwitcher(statusPanelModel.InputActionMapSwitcher);
                    modal.GetComponent<UnlockDialogPresenter>().SetModel(model);
                });
            }
            else
            {
                // An owned item goes straight to equipping.
                SetAbility(button, playerAbility, itemID);
            }
        }
        
        private void OnSelectButton(ItemID itemID)
        {
            SetHeaderText(itemID);
            // Only an unlocked item is marked confirmed when selected, which clears its badge. A
            // locked item stays unconfirmed.
            statusModel.ItemConditionRepository.SetIsItemConfirmed(itemID, !statusModel.IsLockedItem(itemID));
            statusPanelModel.SetSelectAbilityItemID(itemID);
        }

        private void SetHeaderText(ItemID itemID)
        {
            // Keys follow the pattern "<itemID>_Name" and "<itemID>_Description". A locked item
            // switches to the shared lock name instead.
            var nameEntryKey = GetNameEntryKey(itemID);
            var descriptionEntryKey = GetDescriptionEntryKey(itemID);
            var localVariables = new Dictionary<string, object>();
            if (statusModel.IsLockedItem(itemID))
            {
                nameEntryKey = AbilityLockNameEntryKey;
                if (statusModel.ShopItemRepository.TryGetUnlockCondition(itemID, out var unlockCondition))
                {
                    // A placement item overrides the world-clear description, and its world
                    // replaces the key "0" set here.
                    descriptionEntryKey = AbilityWorldClearUnlockEntryKey;
                    localVariables.Add("0", unlockCondition.UnlockClearWorld);
                }
                if (statusModel.ItemPlacementResolver.IsPlacementItem(itemID))
                {
                    descriptionEntryKey = AbilityGetStageEntryKey;
                    var placementData = statusModel.ItemPlacementResolver.GetPlacementData(itemID);
                    localVariables["0"] = placementData.World;
                    // Example: a placement item in world 2, stage 3 ends with "0" = 2 and "1" = 3.
                    localVariables.Add("1", placementData.Stage);
                }
            }
            pageView.SetEntryAbilityName(nameEntryKey);
            pageView.SetEntryDescription(descriptionEntryKey, localVariables);
            
            // When a PlayerInputHolder instance exists and the panel's player is found, that
            // player's input is handed to the holder.
            if (SingletonMonoBehaviour<PlayerInputHolder>.IsNullInstance == false && playerList.TryGetPlayer(statusPanelModel.PlayerID, out var player))
            {
                PlayerInputHolder.Instance.SetPlayerInput(player.PlayerInput);
            }
        }
        
        /// <summary>
        /// アビリティを装備
        /// </summary>
        private void SetAbility(IAbilityListButtonSetter button, AbilitySlot playerAbility, ItemID itemID)
        {
            // The item data comes from the stored selected ID, not from itemID. It is used only
            // for the final SetAbility call.
            var abilityData = statusModel.ItemDataRepository.GetItemData(statusPanelModel.SelectAbilityItemID) as AbilityItemData;
            if (!button.IsSelectable)
            {
                Sound.SE.CancelB();
                return;
            }
            
            Sound.SE.DecidedB();
            var playerID = statusPanelModel.PlayerID;
            // すでに装備しているとき装備スロットの場所を入れ替える
            if (statusModel.TryGetAbilitySlotIndex(playerID, itemID, out var index))
            {
                // 解除
                if (statusPanelModel.SelectAbilitySlotIndex == index)
                {
                    // The item already sits in the selected slot, so submitting it again unequips
                    // it.
                    playerAbility.RemoveAbility(statusPanelModel.SelectAbilitySlotIndex);
                    return;
                }
                
                // The item is equipped in another slot, so the two slots swap contents.
                statusModel.SwapAbilitySlot(playerID, statusPanelModel.SelectAbilitySlotIndex, index);
                return;
            }
            
            // The item is not equipped anywhere, so it is placed into the selected slot.
            playerAbility.SetAbility(statusPanelModel.SelectAbilitySlotIndex, abilityData!);
        }
        
        /// <summary>
        /// ボタンの更新
        /// </summary>
        private void UpdateButton(IAbilityListButtonSetter button, ItemID itemID)
        {
            var playerID = statusPanelModel.PlayerID;
            var hasAbility = statusModel.HasAbility(playerID, itemID);
            // The frame and the equipment image both show exactly when the player has this ability
            // equipped.
            button.SetEnablePanelFrame(hasAbility);
            button.SetEnablePanelEquipmentImage(hasAbility);
            // Selectability depends on the slot currently chosen in the panel model, so the same
            // item may be selectable for one slot and not another.
            var isSelectable = statusModel.IsSelectableAbility(playerID, statusPanelModel.SelectAbilitySlotIndex, itemID);
            button.SetSelectable(isSelectable);
        }

        /// <summary>
        /// Input is allowed only when no container is transitioning, no modal is open and this
        /// object is active in the hierarchy.
        /// </summary>
        private bool IsEnableInput()
            => subPageContainer.IsInTransition == false
               && mainPageContainer.IsInTransition == false
               && statusModalContainer.IsInTransition == false
               && statusModalContainer.Modals.Count == 0
               && this.gameObject.activeInHierarchy;

        private string GetNameEntryKey(ItemID itemID) => $"{itemID}_Name";

        private string GetDescriptionEntryKey(ItemID itemID) => $"{itemID}_Description";
        
        private void SetLockedButtonText(IAbilityListButtonSetter button, ItemID itemID)
        {
            // When an item has both an unlock condition and a placement, the placement text is
            // written second and is the one that stays.
            if (statusModel.ShopItemRepository.TryGetUnlockCondition(itemID, out var unlockCondition))
            {
                button.SetEntryUnlockConditionsText(worldNumberTexts[unlockCondition.UnlockClearWorld]);
            }
            if (statusModel.ItemPlacementResolver.IsPlacementItem(itemID))
            {
                var placementData = statusModel.ItemPlacementResolver.GetPlacementData(itemID);
                button.SetEntryUnlockConditionsText(worldNumberTexts[placementData.World]);
            }
        }
        
        private void Awake()
        {
            // Registers for page lifecycle events. OnDestroy removes this registration.
            pageView.AddLifecycleEvent(this);
        }

        private void OnDestroy()
        {
            pageView.RemoveLifecycleEvent(this);
            buttonsDisposables?.Clear();
            
            // Cancelling first stops icon, reset and unlock work that is still running, before the
            // source is disposed.
            cancellationTokenSource.Cancel();
            cancellationTokenSource.Dispose();
        }
        
    }
}
