namespace Gardador.SBW
{
    /// <summary>
    /// アイテム配置のデータ処理を行うインターフェース
    /// </summary>
    public interface IItemPlacementResolver
    {
        /// <summary>
        /// 配置系アイテムか
        /// </summary>
        bool IsPlacementItem(ItemID itemID);

        /// <summary>
        /// アイテム配置場所データを取得する
        /// </summary>
        ItemPlacementData GetPlacementData(ItemID itemID);

        /// <summary>
        /// 指定したワールドの配置アイテムの取得数 
        /// </summary>
        (int acquired, int total) GetWorldPlacementItemCount(int world);

        /// <summary>
        /// 指定したワールドとステージの配置アイテムの取得数
        /// </summary>
        (int acquired, int total) GetStagePlacementItemCount(int world, int stage);
    }
}
