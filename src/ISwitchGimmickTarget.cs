namespace Gardador.SBW
{
    /// <summary>
    /// スイッチのオン / オフで動くギミックはこのインタフェースを派生させる
    /// </summary>
    public interface ISwitchGimmickTarget
    {
        /// <summary>
        /// .Asset を逆参照させたくないので enum は使わない
        /// </summary>
        void ExecuteSwitchAction(bool isSwitchOn);
    }
}
