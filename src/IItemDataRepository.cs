namespace Gardador.SBW
{
    /// <summary>
    /// 特定のルールを満たしたアイテムのデータを返すインターフェース
    /// </summary>
    public interface IItemDataRepository
    {
        /// <summary>
        /// アイテムのデータを取得する
        /// IDに対応したデータがない場合はnoneを返す
        /// </summary>
        ItemData GetItemData(ItemID id);
    }
}
