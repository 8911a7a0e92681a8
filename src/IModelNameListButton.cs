namespace Gardador.SBW
{
    /// <summary>
    /// <see cref="PlayerSelectView"/> で使用するプロパティを所有するインターフェース
    /// </summary>
    public interface IModelNameListButton
    {
        /// <summary>
        /// ボタン
        /// </summary>
        IUIButtonSetter Button { get; }

        /// <summary>
        /// ボタンの並びのインデックス
        /// </summary>
        int Index { get; }
    }

    /// <summary>
    /// <see cref="PlayerSelectView"/> で使用するセッターメソッドを所有するインターフェース
    /// </summary>
    public interface IModelNameListButtonSetter : IModelNameListButton
    {
        /// <summary>
        /// 配置ボタンの並びのインデックスをセットする
        /// </summary>
        void SetIndex(int index);

        /// <summary>
        /// 指定したKeyで選択肢テキストをセットする
        /// </summary>
        void SetEntry(string key);

        /// <summary>
        /// テキストをセットする
        /// </summary>
        void SetNameText(string text);
    }
}
