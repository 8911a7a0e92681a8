namespace Gardador.SBW
{
    /// <summary>
    /// フォーカスを持つことを表すインターフェース
    /// </summary>
    public interface IFocusable : IFieldObject
    {
        /// <summary>
        /// フォーカスの有無をセットする
        /// </summary>
        void SetFocus(bool isOnFocus);
    }
}
