namespace Gardador.SBW
{
    /// <summary>
    /// Per-item state kept in the save data.
    /// </summary>
    public interface IItemCondition
    {
        /// <summary>
        /// アイテムを取得済みかどうか
        /// </summary>
        bool IsObtained { get; }

        /// <summary>
        /// 使用し初めたかどうか
        /// </summary>
        bool IsConfirmed { get; }
    }
}
