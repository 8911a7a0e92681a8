/*
 * Answers shop questions about item IDs: whether an item is sold, what its unlock condition is,
 * and what it costs. Initialize must run first, since it fills the ID index from the shop list;
 * before that, no item counts as a shop item. Unlock status is worked out on each call from the
 * current progress world. The price comes from the coin master data, keyed by the item's unlock
 * world and item type.
 */
using Zenject;
using System.Collections.Generic;

namespace Gardador.SBW
{
    public class ShopItemRepository : IShopItemRepository, IInitializable
    {
        [Inject] private ICoinMasterData coinMasterData;
        [Inject] private IShopItemListData shopItemListData;
        [Inject] private IItemDataRepository itemDataRepository;
        [Inject] private IGameProgressHolder gameProgressHolder;


        private Dictionary<ItemID, ShopItemUnlockData> shopItemDictionary = new Dictionary<ItemID, ShopItemUnlockData>();


        public void Initialize()
        {
            foreach (ShopItemUnlockData data in shopItemListData.ShopItems)
            {
                // Duplicate IDs in the shop list make Add throw.
                shopItemDictionary.Add(data.ID, data);
            }
        }

        public int GetPrice(ItemID itemID)
        {
            if (!TryGetUnlockCondition(itemID, out ShopItemUnlockCondition condition))
            {
                // Items not sold in the shop cost 0.
                return 0;
            }

            var itemData = itemDataRepository.GetItemData(itemID);
            // 価格はshopItemDictionaryに設定されている解禁ワールドに依存する
            // 解禁されていないものも取得されることがあるので、ワールド判定は行わない
            int world = condition.UnlockWorld;

            return coinMasterData.GetPrice(world, itemData.ItemType);
        }

        public bool IsShopItem(ItemID itemID)
        {
            return shopItemDictionary.ContainsKey(itemID);
        }

        public bool TryGetUnlockCondition(ItemID itemID, out ShopItemUnlockCondition condition)
        {
            condition = default;

            if (!IsShopItem(itemID))
            {
                return false;
            }

            int unlockWorld = shopItemDictionary[itemID].UnlockWorld;

            // Unlocked once progress reaches the unlock world; for example, unlock world 3 counts
            // as unlocked at progress world 3 or later.
            bool isUnlocked = gameProgressHolder.Progress.World >= unlockWorld;

            condition = new ShopItemUnlockCondition(unlockWorld, isUnlocked);
            return true;
        }
    }
}
