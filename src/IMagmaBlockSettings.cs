namespace Gardador.SBW
{
    /// <summary>
    /// Values for magma blocks: their durability, their cooling and ignition timing, and the damage
    /// they deal and take.
    /// </summary>
    public interface IMagmaBlockSettings
    {
        /// <summary>
        /// マグマブロックの耐久値
        /// </summary>
        float HpAmount { get; }
        
        /// <summary>
        /// マグマブロックを冷やす時間
        /// </summary>
        float CoolTime { get; }
        
        /// <summary>
        /// 引火してからダメージを与える範囲に触れているかの判定少ししてから処理を行なう
        /// </summary>
        float IgnitionSignTime { get; }
        
        
        //ダメージ調整のため小数点で持ってます。
        /// <summary>
        /// プレイヤーに与えるダメージ
        /// </summary>
        float GiveDamageOnDetectPlayer { get; }

        /// <summary>
        /// 寿司ボールを当てた時のダメージ
        /// </summary>
        float RecieveDamageOnDetectBall { get; }
        
        /// <summary>
        /// 寿司銃で打った時のダメージ
        /// </summary>
        float RecieveDamageOnDetectBullet { get; }
    }
}
