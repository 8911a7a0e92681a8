namespace Gardador.SBW
{
    /// <summary>
    /// 温泉施設を活用できるクラスのインターフェース
    /// </summary>
    public interface IHotSpringApplicible
    {
        /// <summary>
        /// 回復を開始する
        /// </summary>
        void OnEnterHotSpring(HotSpring hotSpring);

        /// <summary>
        /// 回復を終了する
        /// </summary>
        void OnExitHotSpring();
    }
}
