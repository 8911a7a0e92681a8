/*
 * Supplies the shop items as an array of ShopItemUnlockData.
 */
namespace Gardador.SBW
{

    public interface IShopItemListData
    {
        ShopItemUnlockData[] ShopItems { get; }
    }

}
