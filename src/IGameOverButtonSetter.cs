namespace Gardador.SBW
{
    /// <summary>
    /// <see cref="GameOverView"/> で使用するセッターメソッドを所有するインターフェース
    /// </summary>
    public interface IGameOverButtonSetter : IGameOverButton
    {
        /// <summary>
        /// カーソルの有効状態を切り替える
        /// </summary>
        void SetEnableSelectionFrame(bool isEnable);

        /// <summary>
        /// キー指定でボタンのテキストラベルを設定する
        /// </summary>
        void SetLabelTextEntry(string entryName);

        /// <summary>
        /// ボタンの色を変更する
        /// </summary>
        /// <param name="isSelected"> true で選択時の色、false で非選択時の色 </param>
        void SetColor(bool isSelected);

        /// <summary>
        /// コンティニュー処理中の演出を開始する。
        /// </summary>
        void PlayEffect();

        /// <summary>
        /// コンティニュー処理中の演出を終了する。
        /// </summary>
        void StopEffect();
    }
}
