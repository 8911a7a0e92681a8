namespace Gardador.SBW
{
    /// <summary>
    /// アイテム保管庫
    /// </summary>
    public interface IItemInventory
    {
        /// <summary>
        /// 保持アイテム数を取得
        /// </summary>
        int GetItemCount(ItemID id);

        /// <summary>
        /// アイテムを追加
        /// </summary>
        void Add(ItemID itemID, int count);

        /// <summary>
        /// アイテムを削除
        /// </summary>
        void Remove(ItemID itemID, int count);
    }
}
