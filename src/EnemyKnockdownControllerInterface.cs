/*
 * Exposes knockdown state, its duration, a snowball damage multiplier and an ignore flag, with a
 * controller interface that sets the ignore flag.
 */
namespace Gardador.SBW
{
    public interface IEnemyKnockdown
    {
        //ゴロゴロ中か
        bool IsKnockdown { get; }
        float KnockdownDuration { get;  }
        float KnockdownSnowBallDamageMultiply { get; }
        // ゴロゴロを無効にするかどうか
        // 状態によって無効にしたい場合はコレを使用する
        bool IsIgnoreKnockdown { get; }
    }

    /// <summary>
    /// 雪玉状態(ゴロゴロ状態)に関する機能を提供する
    /// </summary>
    public interface IEnemyKnockdownController : IEnemyKnockdown
    {
        /// <summary>
        /// The controller's one mutator; it sets the IsIgnoreKnockdown flag that is read through
        /// IEnemyKnockdown.
        /// </summary>
        void SetIgnoreKnockdown(bool ignoreKnockdown);
    }
}
