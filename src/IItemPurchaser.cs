/*
 * Purchase contract: TryPurchase runs its checks and buys the item only when they pass, returning
 * the result.
 */
namespace Gardador.SBW
{
    public interface IItemPurchaser
    {
        /// <summary>
        /// 判定チェックが成功すれば購入処理が行われる（判定はチェックする）
        /// </summary>
        public bool TryPurchase(ItemID itemID, int price);
    }
}
