namespace Gardador.SBW
{
    /// <summary>
    /// ヒット時のコンボ設定を持つインターフェース
    /// </summary>
    public interface IHitComboSettings
    {
        /// <summary>
        /// コンボが継続する時間
        /// </summary>
        float Duration { get; }

        /// <summary>
        /// 特定コンボの倍数かどうか
        /// </summary>
        bool IsMultipleOfSpecificCombo(int count);
    }
}
