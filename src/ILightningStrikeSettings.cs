namespace Gardador.SBW
{
    /// <summary>
    /// Values for the lightning strike effect, in damage and seconds.
    /// </summary>
    public interface ILightningStrikeSettings
    {
        /// <summary>
        /// 雷撃陣ダメージ
        /// </summary>
        float DamageAmount { get; }

        /// <summary>
        /// 雷撃陣予測が見えてから雷撃が落ちるまでの時間
        /// </summary>
        float StrikeDelayFromPrediction { get; }
    }
}
