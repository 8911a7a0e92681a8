/*
 * Exposes the item placement data as an array.
 */
namespace Gardador.SBW
{
    /// <summary>
    /// アイテム配置箇所を取得するインターフェース
    /// </summary>
    public interface IItemPlacementListData
    {
        ItemPlacementData[] PlacementDatas { get; }
    }
}
