namespace Gardador.SBW
{
    /// <summary>
    /// ItemConditionマネージャーの設定を持つインターフェース
    /// </summary>
    public interface IItemConditionSettings
    {
        /// <summary>
        /// 初期状態で取得済みのアイテム
        /// </summary>
        ItemID[] DefaultObtainedItems { get; }

        /// <summary>
        /// デフォルト装備を取得
        /// 何も選択していない場合は none を返す
        /// </summary>
        bool TryGetDefaultEquipment(AccessoryParts parts, out ItemID itemID);

        /// <summary>
        /// アイテムを解禁するタイミングの設定が存在するか
        /// </summary>
        bool TryGetUnlockItemData(int world, int stage, out ItemUnlockStageData unlockData);
    }
}
