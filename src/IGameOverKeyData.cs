namespace Gardador.SBW
{
    /// <summary>
    /// <see cref="IInGameView"/> で使用するKeyデータのプロパティを所有するインターフェース
    /// </summary>
    public interface IGameOverKeyData
    {
        /// <summary>
        /// GameOverViewを表示するためのContainerKey（GameOverViewKeyで使用する）
        /// </summary>
        string GameOverContainerKey { get; }

        /// <summary>
        /// GameOverViewのKey
        /// </summary>
        string GameOverViewKey { get; }

        /// <summary>
        /// GameOverMenuViewのKey
        /// </summary>
        string GameOverMenuViewKey { get; }

        /// <summary>
        /// GameContinueView表示するためのContainerkey（GameContinueViewKeyで使用する）
        /// </summary>
        string GameContinueContainerKey { get; }

        /// <summary>
        /// GameContinueViewのKey
        /// </summary>
        string GameContinueViewKey { get; }
    }
}
