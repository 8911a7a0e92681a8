namespace Gardador.SBW
{
    /// <summary>
    /// アイテムのデータリストを取得するインターフェース
    /// </summary>
    public interface IItemListData
    {
        /// <summary>
        /// すべてのアイテムを取得する
        /// </summary>
        ItemData[] Items { get; }

        /// <summary>
        /// フィールドに落ちている対象のデータを取得
        /// </summary>
        FieldItemData[] FieldItems { get; }

        /// <summary>
        /// 効果のあるアイテムのデータを取得
        /// </summary>
        AbilityItemData[] AbilityItems { get; }

        /// <summary>
        /// 装備が可能な品物のデータを取得
        /// </summary>
        EquipmentItemData[] EquipmentItems { get; }

        /// <summary>
        /// 宝物データを取得
        /// </summary>
        TreasureItemData[] TreasureItems { get; }

        /// <summary>
        /// 絵を取得
        /// </summary>
        PictureItemData[] PictureItems { get; }

        /// <summary>
        /// 音楽を取得
        /// </summary>
        SoundItemData[] SoundItems { get; }

        /// <summary>
        /// 映像を取得
        /// </summary>
        MovieItemData[] MovieItems { get; }

        /// <summary>
        /// アイテムタイプ取得
        /// </summary>
        ItemType GetItemType(ItemID itemID);
    }
}
