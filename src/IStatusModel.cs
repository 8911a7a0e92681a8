/*
 * Read side of the status menu model, shared by its views. It exposes the ready-OK player count as
 * a reactive property; open, close, enter and list-update signals; container and view keys;
 * per-player ability and equipment slot lists; item arrays; the coin holder; shop, item and
 * condition repositories; and helper services. Views can read cached lists of shown items and
 * fetch item icons at once or asynchronously. Changes go through IStatusModelSetter, which extends
 * this interface.
 */
using Cysharp.Threading.Tasks;
using System;
using UniRx;
using UnityEngine;
using UnityScreenNavigator.Runtime.Core.Modal;
using UnityScreenNavigator.Runtime.Core.Page;

namespace Gardador.SBW
{
    public interface IStatusModel
    {
        IReactiveProperty<int> ReadyOkPlayerCount { get; }
        IObservable<Unit> OnOpenStatusMenu { get; }
        IObservable<Unit> OnCloseStatusMenu { get; }
        IObservable<Unit> OnPushEnterStatusMenu { get; }
        IObservable<Unit> OnUpdateList { get; }
        string MainPageContainerKey { get; }
        string MainModalContainerKey { get; }
        IStatusMenuKeyData StatusMenuKeyData { get; }
        IStatusTopButtonsData StatusTopButtonsData { get; }
        IEquipmentCategoryPanelsData EquipmentCategoryPanelsData { get; }
        IPlayerAbilitySlotList PlayerAbilitySlotList { get; }
        IPlayerEquipmentSlotList PlayerEquipmentSlotList { get; }
        AbilityItemData[] AbilityItems { get; }
        EquipmentItemData[] EquipmentItems { get; }
        ISushiCoinHolder SushiCoinHolder { get; }
        IShopItemRepository ShopItemRepository { get; }
        IItemDataRepository ItemDataRepository { get; }
        IItemConditionRepository ItemConditionRepository { get; }
        IYesNoDialogUIKeyData YesNoDialogUIKeyData { get; }
        IEquipmentPreviewGenerator PreviewGenerator { get; }
        IAchievementContentsUnlocker AchievementUnlocker { get; }
        IItemPlacementResolver ItemPlacementResolver { get; }
        float CursorDuration { get; }
        int ClearWorld { get; }
        bool IsOpened { get; }
        void ResetCachedItems();
        AbilityItemData[] GetCachedShowedAbilityData();
        EquipmentCostumeItemData[] GetCachedShowedCostumeItemData();
        /// <summary>
        /// Unlike abilities and costumes, accessories are fetched per AccessoryParts value.
        /// </summary>
        EquipmentAccessoryItemData[] GetCachedShowedAccessoryItemData(AccessoryParts accessoryParts);
        bool IsLockedItem(ItemID itemID);
        /// <summary>
        /// Synchronous and UniTask variants of the same icon lookup by item ID.
        /// </summary>
        Sprite GetIconSprite(ItemID fieldItemID);
        UniTask<Sprite> GetIconSpriteAsync(ItemID fieldItemID);
    }
}
