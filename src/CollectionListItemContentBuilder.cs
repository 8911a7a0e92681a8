/*
 * Builds a CollectionListItemContent for one item by querying injected repositories and models.
 * Ownership comes from the condition repository, and shop membership and unlock state come from
 * the shop repository. The price comes from the coin master data plus the shop repository, and the
 * coin count comes from the coin holder. The result is a snapshot taken at build time, so later
 * changes to coins or ownership need another Build call.
 */
using System.Collections.Generic;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    /// コレクションのアイテム情報を作るビルダ
    /// </summary>
    public class CollectionListItemContentBuilder : ICollectionListItemContentBuilder
    {
        [Inject] private ICollectionModel collectionModel;
        [Inject] private ICollectionListModel collectionListModel;
        [Inject] private ICoinMasterData coinMasterData;
        [Inject] private ISushiCoinHolder sushiCoinHolder;
        [Inject] private IItemConditionRepository conditionRepository;
        [Inject] private IShopItemRepository shopItemRepository;

        public CollectionListItemContent Build(ItemData data, int showIndex)
        {
            CollectionListItemContent content = new();
            var itemType = data.ItemType;
            var id = data.ID;
            var price = GetPrice(id, itemType);
            var isObtained = conditionRepository.HasItem(id);
            var isShopItem = shopItemRepository.IsShopItem(id);
            var cover = GetCoverType(id, itemType);
            content.SetItemData(data);
            content.SetCoverType(cover);
            content.SetIndexText(showIndex.ToString("D2"));
            content.SetNameEntryKey(id.ToString());
            content.SetTableReference(collectionListModel.GetTableReference(itemType));
            content.SetPrice(price);
            content.SetIsPlayerPurchasable(collectionModel.IsPlayerPurchasable);
            // Compares the current coin count with the price; a price of 0 from GetPrice passes
            // whenever the count is 0 or more.
            content.SetIsPurchasablePrice(sushiCoinHolder.Count.Value >= price);
            content.SetIsObtained(isObtained);
            content.SetIsShopItem(isShopItem);
            if (shopItemRepository.TryGetUnlockCondition(id, out var condition))
            {
                content.SetIsShopItemUnlocked(condition.IsUnlocked);
                content.SetWorldLockTextArguments(GetWorldLockTextArguments(id, condition));
            }

            return content;
        }

        /// <summary>
        /// Checks run in order and the first match wins. An obtained item gets no cover, and an
        /// item without an unlock condition gets the gold box lock. A condition not yet met gets
        /// the world lock, and a met condition shows the purchasable cover only when the item type
        /// exists in the coin master data.
        /// </summary>
        private CollectionListItem.CoverType GetCoverType(ItemID id, ItemType type)
        {
            if (conditionRepository.HasItem(id)) { return CollectionListItem.CoverType.None; }

            // ゴールドで隠すワールドロック条件
            var exists = shopItemRepository.TryGetUnlockCondition(id, out var condition);
            if (!exists) { return CollectionListItem.CoverType.BoxGoldLock; }

            // クリアすることで解放されるワールドロック条件
            if (!condition.IsUnlocked) { return CollectionListItem.CoverType.WorldLock; }

            // 購入可能
            if (coinMasterData.ExistsItem(type)) { return CollectionListItem.CoverType.Purchasable; }

            return CollectionListItem.CoverType.None;
        }

        private int GetPrice(ItemID id, ItemType type)
        {
            if (!coinMasterData.ExistsItem(type)) { return 0; }
            return shopItemRepository.GetPrice(id);
        }

        private object[] GetWorldLockTextArguments(ItemID id, ShopItemUnlockCondition condition)
        {
            // Wraps the clear world count under the key "0" in a one-element array, which is the
            // form stored as the lock text arguments.
            var dict = new Dictionary<string, object> { ["0"] = condition.UnlockClearWorld };
            return new object[] { dict };
        }
    }
}
