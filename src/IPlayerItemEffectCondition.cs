namespace Gardador.SBW
{
    /// <summary>
    /// 効果
    /// </summary>
    public interface IPlayerItemEffectCondition
    {
        /// <summary>アイテム効果で有効状態のものを取得</summary>
        bool TryGetCondition(ItemID itemID, out ItemEffectCondition condition);

        /// <summary>リセット</summary>
        void Reset();
    }
}
