using System.Collections.Generic;

namespace Gardador.SBW
{
    /// <summary>
    /// アイテム状態の値を持つ保存情報レポジトリのインターフェース
    /// </summary>
    public interface IItemConditionRepository
    {
        /// <summary>
        /// アイテムを持っているかどうか
        /// </summary>
        bool HasItem(ItemID itemID);

        /// <summary>
        /// 複数アイテムすべて持っているかどうか
        /// </summary>
        bool HasAllItems(IEnumerable<ItemID> itemIDs);

        /// <summary>
        /// 取得済みアイテムの数を取得
        /// </summary>
        int GetObtainedItemCount(IEnumerable<ItemID> itemIDs);

        /// <summary>
        /// 使用し始めたかどうか
        /// </summary>
        bool IsItemConfirmed(ItemID itemID);

        /// <summary>
        /// すべてのアイテムが使用済みかどうか
        /// </summary>
        bool IsAllItemsConfirmed(IEnumerable<ItemID> itemIDs);

        /// <summary>
        /// アイテム状態を取得
        /// </summary>
        bool TryGetItemCondition(ItemID itemID, out IItemCondition condition);

        /// <summary>
        /// アイテムを持っているかどうかをセットする
        /// </summary>
        void SetIsItemObtained(ItemID itemID, bool value);

        /// <summary>
        /// アイテムを持っているかどうかをセットする
        /// </summary>
        void SetIsItemsObtained(IEnumerable<ItemID> itemIDs, bool value);

        /// <summary>
        /// アイテムを使用したかどうかをセットする
        /// </summary>
        void SetIsItemConfirmed(ItemID itemID, bool value);

        /// <summary>
        /// ミッションのアイテム報酬が全て入手済みかどうか
        /// </summary>
        bool HasAllMissionRewardItems(MissionData missionData);
    }
}
