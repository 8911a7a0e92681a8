/*
 * Answers whether an item is a shop item, its price, and, through a Try pattern, its unlock
 * condition.
 */
namespace Gardador.SBW
{

    public interface IShopItemRepository
    {
        bool IsShopItem(ItemID itemID);
        int GetPrice(ItemID itemID);
        bool TryGetUnlockCondition(ItemID itemID, out ShopItemUnlockCondition condition);
    }

}
