namespace Gardador.SBW
{
    /// <summary>
    /// <see cref="GameOverButton"/> で使用するプロパティを所有するインターフェース
    /// </summary>
    public interface IGameOverButton
    {
        /// <summary>
        /// ボタン
        /// </summary>
        IUIButtonSetter Button { get; }
    }
}
