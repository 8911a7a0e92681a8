/*
 * Backs the status menu: it tracks whether the menu is open and how many players are ready, and it
 * builds sorted item lists for abilities, costumes and accessories, caching each until a reset or
 * an unlock clears it. It also reads and edits each player's ability slots. Whether an item is
 * listed, and where, comes from three sources: owned items in the condition repository, shop
 * items, and placement items. Unlock pushes a treasure result page, attempts the purchase and
 * saves, then clears only the cache for that item's type. It waits for the result page to exit,
 * raises OnUpdateList and pops the page.
 */
using Cysharp.Threading.Tasks;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UniRx;
using UnityScreenNavigator.Runtime.Core.Page;
using Zenject;
using Sprite = UnityEngine.Sprite;

namespace Gardador.SBW
{
    public class StatusModel : IStatusModelSetter, IStatusModel
    {
        [Inject] private readonly IMainContainerKeyData mainContainerKeyData;
        [Inject] private readonly IStatusMenuKeyData statusMenuKeyData;
        [Inject] private readonly IStatusTopButtonsData statusTopButtonsData;
        [Inject] private readonly IItemIconSpriteMasterData itemIconSpriteMasterData;
        [Inject] private readonly IEquipmentCategoryPanelsData equipmentCategoryPanelsData;
        [Inject] private readonly IPlayerAbilitySlotList playerAbilitySlotList;
        [Inject] private readonly IPlayerEquipmentSlotList playerEquipmentSlotList;
        [Inject] private readonly ISushiCoinSetter sushiCoinSetter;
        [Inject] private readonly IShopItemRepository shopItemRepository;
        [Inject] private readonly IItemListData itemListData;
        [Inject] private readonly IItemDataRepository itemDataRepository;
        [Inject] private readonly IItemConditionRepository itemConditionRepository;
        [Inject] private readonly IEquipmentSlotUpdateEventSetter equipmentSlotUpdateEvent;
        [Inject] private readonly IYesNoDialogUIKeyData yesNoDialogUIKeyData;
        [Inject] private readonly IEquipmentPreviewGenerator previewGenerator;
        [Inject] private readonly ISaveLoadEventSetter saveLoadEvent;
        [Inject] private readonly ICursorSettingData cursorSettingData;
        [Inject] private readonly IGameProgressHolder gameProgressHolder;
        [Inject] private readonly ITreasureResultModelSetter treasureResultModel;
        [Inject] private readonly IItemPurchaser itemPurchaser;
        [Inject] private readonly IAchievementContentsUnlocker achievementUnlocker;
        [Inject] private readonly IItemPlacementResolver itemPlacementResolver;
        
        /// <summary>
        /// Add and Sub change this by one per call, and ResetReadyOkPlayerCount sets it back to 0;
        /// subscribers see each change.
        /// </summary>
        private readonly ReactiveProperty<int> readyOkPlayerCount = new ReactiveProperty<int>();
        private readonly Subject<Unit> onOpenStatusMenu = new Subject<Unit>();
        private readonly Subject<Unit> onCloseStatusMenu = new Subject<Unit>();
        private readonly Subject<Unit> onPushEnterStatusMenu = new Subject<Unit>();
        private readonly Subject<Unit> onUpdateList = new Subject<Unit>();
        
        /// <summary>
        /// Guards OpenStatusMenu and CloseStatusMenu so each event fires only when the state
        /// actually flips.
        /// </summary>
        private bool isOpened = false;
        
        /// <summary>
        /// Null means not built yet, so the matching GetCached method rebuilds the array on its
        /// next call.
        /// </summary>
        private AbilityItemData[] cachedAbilityItems;
        private EquipmentCostumeItemData[] cachedCostumeItems;
        /// <summary>
        /// Holds one sorted array per accessory part, added the first time that part is requested;
        /// the capacity is only an initial size.
        /// </summary>
        private Dictionary<AccessoryParts, EquipmentAccessoryItemData[]> cachedAccessoryItems = new (capacity: 5);
        
        public IReactiveProperty<int> ReadyOkPlayerCount => readyOkPlayerCount;
        public IObservable<Unit> OnOpenStatusMenu => onOpenStatusMenu;
        public IObservable<Unit> OnCloseStatusMenu => onCloseStatusMenu;
        public IObservable<Unit> OnPushEnterStatusMenu => onPushEnterStatusMenu;
        public IObservable<Unit> OnUpdateList => onUpdateList;
        
        public string MainPageContainerKey => mainContainerKeyData.MainPageContainerKey;
        public string MainModalContainerKey => mainContainerKeyData.MainModalContainerKey;
        public IStatusMenuKeyData StatusMenuKeyData => statusMenuKeyData;
        public IStatusTopButtonsData StatusTopButtonsData => statusTopButtonsData;
        public IEquipmentCategoryPanelsData EquipmentCategoryPanelsData => equipmentCategoryPanelsData;
        public IPlayerAbilitySlotList PlayerAbilitySlotList => playerAbilitySlotList;
        public IPlayerEquipmentSlotList PlayerEquipmentSlotList => playerEquipmentSlotList;
        public AbilityItemData[] AbilityItems => itemListData.AbilityItems;
        public EquipmentItemData[] EquipmentItems => itemListData.EquipmentItems;
        public ISushiCoinHolder SushiCoinHolder => sushiCoinSetter;
        public IShopItemRepository ShopItemRepository => shopItemRepository;
        public IItemDataRepository ItemDataRepository => itemDataRepository;
        public IItemConditionRepository ItemConditionRepository => itemConditionRepository;
        public IItemPlacementResolver ItemPlacementResolver => itemPlacementResolver;
        public IYesNoDialogUIKeyData YesNoDialogUIKeyData => yesNoDialogUIKeyData;
        public IEquipmentPreviewGenerator PreviewGenerator => previewGenerator;
        public IAchievementContentsUnlocker AchievementUnlocker => achievementUnlocker;
        public float CursorDuration => cursorSettingData.Duration;
        public int ClearWorld => gameProgressHolder.Progress.World;
        
        public bool IsOpened => isOpened;

        /// <summary>
        /// Drops all three caches, so the next GetCached call re-runs the filter and sort against
        /// current ownership and shop state.
        /// </summary>
        public void ResetCachedItems()
        {
            cachedAbilityItems = null;
            cachedCostumeItems = null;
            cachedAccessoryItems.Clear();
        }

        public AbilityItemData[] GetCachedShowedAbilityData()
        {
            // Keeps only listed items, then orders them by condition: owned (0), unlocked shop
            // items (1), then everything else (int.MaxValue). Ties break by CategoryNumber, and
            // LINQ OrderBy is stable, so equal keys keep their source order.
            IEnumerable<AbilityItemData> GetSortedAbilityData() => AbilityItems
                .Where(x => IsListUpItem(x.ID))
                .OrderBy     (x => CalculateSortOrderFromCondition(x.ID))
                .ThenBy      (x => x.CategoryNumber);
            
            // Built once and then returned as the same array instance, so callers see the list as
            // of the last build until the cache is cleared.
            if (cachedAbilityItems == null)
            {
                cachedAbilityItems = GetSortedAbilityData().ToArray();
            }
            
            return cachedAbilityItems;
        }
        
        public EquipmentCostumeItemData[] GetCachedShowedCostumeItemData()
        {
            // Uses the same filter and order as abilities, after keeping only costume entries; the
            // as-cast yields null for other equipment types, and the next Where drops those.
            IEnumerable<EquipmentCostumeItemData> GetSortedCostumeData() => EquipmentItems
                .Select (x => x as EquipmentCostumeItemData)
                .Where  (x => x != null)
                .Where  (x => IsListUpItem(x.ID))
                .OrderBy(x => CalculateSortOrderFromCondition(x.ID))
                .ThenBy (x => x.CategoryNumber);
            
            if (cachedCostumeItems == null)
            {
                cachedCostumeItems = GetSortedCostumeData().ToArray();
            }
            
            return cachedCostumeItems;
        }

        public EquipmentAccessoryItemData[] GetCachedShowedAccessoryItemData(AccessoryParts accessoryParts)
        {
            // Works like the costume list but is also limited to the requested part, so each part
            // gets its own cached array.
            IEnumerable<EquipmentAccessoryItemData> GetSortedAccessoryData(AccessoryParts parts) => EquipmentItems
                .Select (x => x as EquipmentAccessoryItemData)
                .Where  (x => x != null)
                .Where  (x => x.Parts == parts)
                .Where  (x => IsListUpItem(x.ID))
                .OrderBy(x => CalculateSortOrderFromCondition(x.ID))
                .ThenBy (x => x.CategoryNumber);

            // On a miss the array is built and stored for this part; Unlock later removes only the
            // entry for the unlocked item's part.
            if (!cachedAccessoryItems.TryGetValue(accessoryParts, out var items))
            {
                items = GetSortedAccessoryData(accessoryParts).ToArray();
                cachedAccessoryItems.Add(accessoryParts, items);
            }

            return items;
        }

        /// <summary>
        /// Owned items are never locked. An item that is not owned and has no shop unlock condition
        /// counts as locked; otherwise the condition's IsUnlocked decides.
        /// </summary>
        public bool IsLockedItem(ItemID itemID)
        {
            if (itemConditionRepository.HasItem(itemID)) return false;
            if (!shopItemRepository.TryGetUnlockCondition(itemID, out var condition)) return true;
            return !condition.IsUnlocked;
        }

        public void ResetReadyOkPlayerCount()
        {
            readyOkPlayerCount.Value = 0;
        }

        public void AddReadyOkPlayerCount()
        {
            readyOkPlayerCount.Value++;
        }

        public void SubReadyOkPlayerCount()
        {
            readyOkPlayerCount.Value--;
        }
        
        public void OpenStatusMenu()
        {
            // Repeated calls while already open do nothing, so OnOpenStatusMenu fires once per
            // opening.
            if (isOpened) return;
            isOpened = true;
            onOpenStatusMenu.OnNext(Unit.Default);
        }

        public void CloseStatusMenu()
        {
            // Closing when not open is ignored, so OnCloseStatusMenu pairs with one earlier open.
            if (!isOpened) return;
            isOpened = false;
            onCloseStatusMenu.OnNext(Unit.Default);
        }
        

        public void PushEnterStatusMenu()
        {
            // Unlike open and close, this has no state guard and fires on every call.
            onPushEnterStatusMenu.OnNext(Unit.Default);
        }

        /// <summary>
        /// The steps run in a fixed order: push the result page, attempt the purchase, save, clear
        /// the cache, wait for exit, raise OnUpdateList, pop. Clearing the cache before
        /// OnUpdateList lets listeners rebuild fresh arrays. The token only cancels the wait for
        /// OnExit, and onComplete may be null.
        /// </summary>
        public async UniTask Unlock(
            ItemData            itemData,
            InputActionMapSwitcher inputActionMapSwitcher,
            PageContainer pageContainer,
            CancellationToken         token,
            Action                    onComplete)
        {
            var itemID     = itemData.ID;
            var resultData = new ResultTreasureData(itemData);
            // The treasure result model is configured before the push so the page shows this item
            // and uses this input switcher.
            treasureResultModel.SetInputActionMapSwitcher(inputActionMapSwitcher);
            treasureResultModel.SetShowResultTreasureData(resultData);

            // 宝獲得演出開始
            await pageContainer.Push(treasureResultModel.TreasureResultViewKey, true, true, null, true);

            // 購入処理
            itemPurchaser.TryPurchase(itemID, shopItemRepository.GetPrice(itemID));
            
            // Persists the state right after the purchase attempt, before the result page is
            // closed.
            Save();
            
            // キャッシュを消してリストを更新する
            switch (itemData)
            {
                // Only the cache matching the item's runtime type is cleared; the other lists keep
                // their arrays.
                case AbilityItemData _:
                    cachedAbilityItems = null;
                    break;
                case EquipmentCostumeItemData _:
                    cachedCostumeItems = null;
                    break;
                case EquipmentAccessoryItemData accessoryItemData:
                    cachedAccessoryItems.Remove(accessoryItemData.Parts);
                    break;
            }

            // Waits for the first OnExit value from the result page.
            await treasureResultModel.OnExit.ToUniTask(useFirstValue: true, token);

            // リスト更新
            onUpdateList.OnNext(Unit.Default);

            // 宝ページを終了する
            await pageContainer.Pop(true);

            onComplete?.Invoke();
        }

        public ItemID GetAbilityItemID(int playerID, int slotIndex)
        {
            // An empty slot is null and yields ItemID.None; slotIndex must fall within the
            // player's slot array.
            var itemData = PlayerAbilitySlotList
                .GetAbilitySlot(playerID)
                .Slots[slotIndex];

            return (itemData == null) ? ItemID.None : itemData.ID;
        }

        public AbilityType GetAbilityAbilityType(int playerID, int slotIndex)
        {
            // An empty slot yields AbilityType.None instead of null.
            var itemData = PlayerAbilitySlotList
                .GetAbilitySlot(playerID)
                .Slots[slotIndex];

            return (itemData == null) ? AbilityType.None : itemData.AbilityType;
        }

        /// <summary>
        /// Both slots are read before either is written, then each item is re-fetched from the
        /// repository and placed in the other slot; an empty side clears its counterpart. Example:
        /// slot 0 holds A and slot 2 is empty, so swapping 0 and 2 removes slot 0 and sets A into
        /// slot 2.
        /// </summary>
        public void SwapAbilitySlot(int playerID, int fromSlotIndex, int toSlotIndex)
        {
            var slot = PlayerAbilitySlotList.GetAbilitySlot(playerID);

            var fromAbility = slot.Slots[fromSlotIndex];
            var toAbility   = slot.Slots[toSlotIndex];

            var fromItemID = (fromAbility == null) ? ItemID.None : fromAbility.ID;
            var toItemID   = (toAbility == null)   ? ItemID.None : toAbility.ID;

            var fromItemData = (fromItemID == ItemID.None) ? null : (itemDataRepository.GetItemData(fromItemID) as AbilityItemData);
            var toItemData   = (toItemID == ItemID.None) ? null : (itemDataRepository.GetItemData(toItemID) as AbilityItemData);
            
            if (toItemData == null)
            {
                slot.RemoveAbility(fromSlotIndex);
            }
            else
            {
                slot.SetAbility(fromSlotIndex, toItemData);
            }
            
            if (fromItemData == null)
            {
                slot.RemoveAbility(toSlotIndex);
            }
            else
            {
                slot.SetAbility(toSlotIndex, fromItemData);
            }
        }

        public bool HasAbility(int playerID, ItemID itemID)
        {
            // FindAbilitySlotIndex returns -1 when no slot holds the item.
            return FindAbilitySlotIndex(playerID, itemID) != -1;
        }

        public bool TryGetAbilitySlotIndex(int playerID, ItemID itemID, out int slotIndex)
        {
            // slotIndex is left at -1 when the result is false.
            slotIndex = FindAbilitySlotIndex(playerID, itemID);
            return slotIndex != -1;
        }

        /// <summary>
        /// Only one ability per AbilityType may be equipped. Example: type X sits in slot 1, so
        /// choosing an X item is allowed for slot 1 but not for slot 2. itemID must resolve to an
        /// AbilityItemData, because its AbilityType is read directly.
        /// </summary>
        public bool IsSelectableAbility(int playerID, int selectAbilitySlotIndex, ItemID itemID)
        {
            var selectItemData = ItemDataRepository.GetItemData(itemID) as AbilityItemData;
            // 装備しようとしている宝と同じカテゴリの宝が装備されているスロットのインデックスを取得
            var sameTypeSlotIndex = FindAbilityTypeSlotIndex(playerID, selectItemData.AbilityType);

            // 同じカテゴリの宝が装備されていない or 今選択しているスロットに入っている場合は選択可能
            return (sameTypeSlotIndex == -1) || (selectAbilitySlotIndex == sameTypeSlotIndex);
        }

        public void UpdateEquipmentSlot(int playerID)
        {
            // Forwards to the slot update event so listeners refresh this player's equipment slot.
            equipmentSlotUpdateEvent.UpdateSlot(playerID);
        }

        /// <summary>
        /// A costume match counts in every case, but accessories count only when the slot is not in
        /// costume mode. For an item of the other kind, the as-cast passes null to the check.
        /// </summary>
        public bool HasEquipment(int playerID, ItemID itemID)
        {
            var slot = playerEquipmentSlotList.GetEquipmentSlot(playerID);
            var item = itemDataRepository.GetItemData(itemID);

            if (slot.HasCostume(item as EquipmentCostumeItemData)) return true;
            if (!slot.IsCostume && slot.HasAccessory(item as EquipmentAccessoryItemData)) return true;

            return false;
        }

        public Sprite GetIconSprite(ItemID fieldItemID)
        {
            return itemIconSpriteMasterData.GetIconSprite(fieldItemID);
        }
        
        public async UniTask<Sprite> GetIconSpriteAsync(ItemID fieldItemID)
        {
            return await itemIconSpriteMasterData.GetIconSpriteAsync(fieldItemID);
        }

        public void Save()
        {
            // Unlock calls this after each purchase attempt.
            saveLoadEvent.Save(false);
        }

        private int FindAbilitySlotIndex(int playerID, ItemID itemID)
        {
            var slot = PlayerAbilitySlotList.GetAbilitySlot(playerID);
            // Returns the first matching index or -1; null entries are empty slots.
            return Array.FindIndex(slot.Slots, x => x != null && x.ID == itemID);
        }
        
        private int FindAbilityTypeSlotIndex(int playerID, AbilityType abilityType)
        {
            var slot = PlayerAbilitySlotList.GetAbilitySlot(playerID);
            // Returns the first slot holding this AbilityType or -1, which IsSelectableAbility
            // uses to enforce one ability per type.
            return Array.FindIndex(slot.Slots, x => x != null && x.AbilityType == abilityType);
        }
        
        private bool IsListUpItem(ItemID itemID)
        {
            // An item is listed if it is owned, sold in the shop, or reported as a placement item.
            return itemConditionRepository.HasItem(itemID) ||
                   shopItemRepository.IsShopItem(itemID) ||
                   itemPlacementResolver.IsPlacementItem(itemID);
        }

        /// <summary>
        /// The sort key is 0 for owned items, 1 for shop items whose unlock condition is met, and
        /// int.MaxValue for anything else, so locked items sort last.
        /// </summary>
        private int CalculateSortOrderFromCondition(ItemID itemID)
        {
            if (itemConditionRepository.HasItem(itemID))
            {
                return 0;
            }

            if (shopItemRepository.TryGetUnlockCondition(itemID, out var condition))
            {
                return condition.IsUnlocked ? 1 : int.MaxValue;
            }

            return int.MaxValue;
        }
    }
}
