namespace Gardador.SBW
{
    /// <summary>
    /// 壊すだけのオブジェクト用インターフェイス
    /// </summary>
    public interface IBreakObject
    {
        /// <summary>
        /// BreakObject専用の破壊処理
        /// </summary>
        public void Break();
    }
}
