using UniRx;

namespace Gardador.SBW
{
    /// <summary>
    /// ギフトバグ撃破数をカウントする操作を持つインターフェース
    /// </summary>
    public interface IGiftbugCountSetter : IGiftbugCounter
    {
        /// <summary>
        /// 撃破した数を増加する
        /// </summary>
        void Increment();

        /// <summary>
        /// 撃破した数を減少する
        /// </summary>
        void Decrement();
    }

    /// <summary>
    /// ギフトバグの撃破した数を持つインターフェース
    /// </summary>
    public interface IGiftbugCounter
    {
        /// <summary>
        /// ギフトバグを撃破した数
        /// </summary>
        IReadOnlyReactiveProperty<int> Count { get; }
    }
}
