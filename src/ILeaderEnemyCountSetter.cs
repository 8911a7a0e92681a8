namespace Gardador.SBW
{
    /// <summary>
    /// リーダーエネミーの数をカウントする操作を持つインターフェース
    /// </summary>
    public interface ILeaderEnemyCountSetter : ILeaderEnemyCounter
    {
        /// <summary>
        /// リセットする
        /// </summary>
        void Reset();

        /// <summary>
        /// 倒されたの数を増加する
        /// </summary>
        void IncrementLeftLeaderCount();

        /// <summary>
        /// 倒されたの数を減少する
        /// </summary>
        void DecrementLeftLeaderCount();
    }
}
