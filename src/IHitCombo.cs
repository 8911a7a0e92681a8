using UniRx;

namespace Gardador.SBW
{
    /// <summary>
    /// 敵とのヒットコンボをする操作と値のセットをなインターフェース
    /// </summary>
    public interface IHitComboSetter : IHitCombo
    {
        /// <summary>
        /// Overwrites the combo count, for example resetting it to 0 when the combo ends.
        /// </summary>
        void SetCount(int value);
        /// <summary>
        /// Adds one to the combo count.
        /// </summary>
        void AddCount();

        /// <summary>
        /// コンボ継続時間を設定する
        /// </summary>
        void SetRemainingDuration(float duration);
    }

    /// <summary>
    /// 敵とのヒットコンボの値を持つインターフェース
    /// </summary>
    public interface IHitCombo
    {
        /// <summary>
        /// コンボ数
        /// </summary>
        IReadOnlyReactiveProperty<int> Count { get; }

        /// <summary>
        /// これまでの最大のコンボ数
        /// </summary>
        IReadOnlyReactiveProperty<int> MaxCount { get; }

        /// <summary>
        /// コンボ継続時間
        /// </summary>
        IReadOnlyReactiveProperty<float> RemainingDuration { get; }
    }
}
