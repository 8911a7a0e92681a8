using UniRx;

namespace Gardador.SBW
{
    /// <summary>
    /// エネミーリーダーの存在数を保持するインタフェース
    /// </summary>
    public interface ILeaderEnemyCounter
    {
        /// <summary>
        /// リーダーエネミーの残数
        /// </summary>
        IReadOnlyReactiveProperty<int> LeftLeaderCount { get; }
    }
}
