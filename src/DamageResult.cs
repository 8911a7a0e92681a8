namespace Gardador.SBW
{
    /// <summary>
    /// IsHitStop defaults to true, so a hit causes hit stop unless the receiver clears it.
    /// </summary>
    public class DamageResult
    {
        /// <summary>
        /// ダメージを与えられたか
        /// </summary>
        public bool IsHit { get; set; }

        /// <summary>
        /// ヒットストープ
        /// </summary>
        public bool IsHitStop { get; set; } = true;
    }
}
