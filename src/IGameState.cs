using UniRx;

namespace Gardador.SBW
{
    /// <summary>
    /// Read-only game state; listeners subscribe to the reactive properties instead of polling.
    /// </summary>
    public interface IGameState
    {
        /// <summary>
        /// ゲームのステート
        /// </summary>
        IReadOnlyReactiveProperty<GameState> Current { get; }

        /// <summary>
        /// イベントシーン中かどうか
        /// </summary>
        IReadOnlyReactiveProperty<bool> IsOnEventScene { get; }

        /// <summary>
        /// マルチプレイ中かどうか
        /// </summary>
        bool IsMultiPlay();
    }
}
