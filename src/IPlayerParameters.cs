using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// プレイの制御を行うパラメータ
    /// </summary>
    public interface IPlayerParameters
    {
        /// <summary> 最大HP </summary>
        int MaxHp { get; }

        /// <summary> 地上の移動速度 (m / s) </summary>
        FlexibleParameter MoveSpeed { get; }

        /// <summary> 安定移動の速さ </summary>
        float MovementSharpness { get; }

        /// <summary> 回転速度 </summary>
        float OrientationSharpness { get; }
        
        /// <summary> ジャンプのカーブ </summary>
        AnimationCurve JumpCurve { get; }

        /// <summary> ジャンプの高さ </summary>
        float JumpHeight { get; }

        /// <summary> ジャンプをする時間 </summary>
        float JumpDuration { get; }

        /// <summary> ジャンプを続けられる時間 </summary>
        float JumpContinueTime { get; }

        /// <summary> 空中の加速度 </summary>
        float AirAccelerationSpeed { get; }

        /// <summary>体が地面にいない時の重力の倍率</summary>
        float GravityMultiplier { get; }
        
        /// <summary>敵からダメージを受けた時の無敵時間</summary>
        float InvincibleTimeOnDamage { get; }
        
        /// <summary>ドリブル時の回転スピードのカーブ 0が現在の回転 1がドリブルTPの方向を向く</summary>
        AnimationCurve RotationSmoothCurveOnDribble { get; }

        /// <summary>エイム時の移動速度 (m / s)</summary>
        float AimMarkerSpeed { get; }
        
        /// <summary>エイムするときのプレイヤーの位置とマーカーの距離</summary>
        float MarkerDistanceOnStartAim { get; }
        
        /// <summary>マーカーの地面からの高さ</summary>
        float MarkerPointAboveGround { get; }
        
        /// <summary>ステージ外に行かないように マーカーが動ける極小方向の範囲(pivot中央)</summary>
        float MarkerMovableRangeMin { get; }
        
        /// <summary>ステージ外に行かないように マーカーが動ける極大方向の範囲(pivot中央)</summary>
        float MarkerMovableRangeMax { get; }
        
        /// <summary>蹴りの力 (インパルス)</summary>
        float KickForce { get; }

        /// <summary>蹴るとき、左右、パワードリブルにする</summary>
        bool IsEnchantBurstOnKick { get; }
        
        /// <summary>ドリルキック時の回転スピードのカーブ 0が現在の回転 1がドリルキックの方向を向く</summary>
        AnimationCurve RotationSmoothCurveOnDrillKick { get; }

        /// <summary>ドリルキックの水平方向への加速力</summary>
        float HorizontalDrillKickForce { get; }

        /// <summary>ドリルキックの垂直方向への加速力</summary>
        float VerticalDrillKickForce { get; }

        /// <summary>ドリルキックした時の進行方向が上向きの時の移動速度</summary>
        float DrillKickMoveSpeed { get; }

        /// <summary>ドリルキックした時の進行方向が下向きの時の移動速度</summary>
        float DrillKickDropSpeed { get; }

        /// <summary>ドリルキックの時、進行方向から下方向へランダムに傾く度数(ドリルキックの軌跡模様効果)</summary>
        float DrillKickTilt { get; }

        /// <summary>ドリルキックの時にヒットストップ効果を有効にするか</summary>
        bool IsEnableHitStopOnDrillKick { get; }

        /// <summary>ドリルキックの時のヒットストップの有効時間</summary>
        float HitStopDurationOnDrillKick { get; }

        /// <summary>ドリルキックの時のヒットストップ時のTime.timeScale</summary>
        float HitStopScaleOnDrillKick { get; }

        /// <summary>発射力 (インパルス)</summary>
        Vector3 IceLaunchForce { get; }
        
        /// <summary>アイスショットの発射間隔 (s)</summary>
        float IceShotInterval { get; }

        /// <summary>アイスショットの最大発射回数</summary>
        int IceShotBulletMax { get; }
        
        /// <summary>アイスショットの発射回数回復
        /// </summary>
        float IceShotRechargeInterval { get; }
        
        /// <summary>アイスショットの発射回数回復;チャージ中は一瞬でたまる</summary>
        float IceShotRechargeIntervalOnCharge { get; }

        /// <summary>アイスショットロックオン有効化</summary>
        bool IsEnableIceShotLockOn { get; }

        /// <summary> アイスショットロックオン時の半径 </summary>
        float IceShotLockOnRadius { get; }

        /// <summary> アイスショットロックオン時の弾道偏向度 </summary>
        float IceShotLockOnDegree { get; }

        /// <summary>最小の発射角度</summary>
        float IceShotLaunchAngleMin { get; }

        /// <summary>最大の発射角度</summary>
        float IceShotLaunchAngleMax { get; }
        
        /// <summary>最小の発射パワー</summary>
        float IceShotPowerMin { get; }

        /// <summary>最大の発射パワー</summary>
        float IceShotPowerMax { get; }

        /// <summary>アイスショットの1gあたりの凍結量</summary>
        FlexibleParameter BulletFreezeAmount { get; }

        /// <summary>飛距離の倍率</summary>
        FlexibleParameter BulletFlyingDistanceMultiplier { get; }
        
        /// <summary>体力の減少速度の倍率</summary>
        FlexibleParameter GaugeDecreaseRate { get; }

        /// <summary> ステップの距離 </summary>
        float StepDistance { get; }
        
        /// <summary> ステップの移動カーブ </summary>
        AnimationCurve StepCurve { get; }

        /// <summary> ステップの移動時間 </summary>
        float StepDuration { get; }

        /// <summary> ステップを行ったときの無敵時間 </summary>
        float InvincibleTimeOnStep { get; }

        /// <summary> トラップ(氷カマクラ)を起動した時に消費する体力 </summary>
        float GaugeConsumeAmountOnSpawnTrap { get; }

        /// <summary> バーストをしたときにヒットストップを有効にする </summary>
        bool IsEnableHitStopOnBurst { get; }

        /// <summary> バーストをしたときに有効とするヒットストップ時間 </summary>
        float HitStopDurationOnBurst { get; }

        /// <summary> 有効なヒットストップにおいて適用するスケール </summary>
        float HitStopScaleOnBurst { get; }

        /// <summary> バクテンをしたときにヒットストップを有効にする </summary>
        bool IsEnableHitStopOnBackFlip { get; }

        /// <summary> バクテンをしたときに有効とするヒットストップ時間 </summary>
        float HitStopDurationOnBackFlip { get; }

        /// <summary> 有効なヒットストップにおいて適用するスケール </summary>
        float HitStopScaleOnBackFlip { get; }

        /// <summary> (ローリングバースト)ボールバーストの範囲倍率</summary>
        float BallBurstRangeMultiplier { get; }

        /// <summary> アイテム/キック/バーストで吹き飛ばせるか/true=絶対に吹き飛ばない </summary>
        bool IsOperatableOnWrapped { get; }
        
        /// <summary> アイテム効果時間の倍率 </summary>
        float ItemEffectDurationMultiplier { get; }
        
        /// <summary> アイテム効果時の追加ダメージを与える回数 </summary>
        int ItemEffectAdditionalDamageCount { get; }
        
        /// <summary> アイテム効果時の倍率 </summary>
        float ItemEffectMultiplier { get; }
        
        /// <summary> ダメージギミックのダメージを受けるか </summary>
        bool IsIgnoreDamageGimmick { get; }
        
        /// <summary>(練習中) ドリルキックの爆風範囲倍率</summary>
        float DrillKickWaveRangeMultiplier { get; }

        #region Can
        
        /// <summary>チャージを使用できるかどうか</summary>
        bool CanGaugeCharge { get; }

        /// <summary>アッパーキックを使用できるかどうか</summary>
        bool CanUpperKick { get; }

        /// <summary>ドリルキックを使用できるかどうか</summary>
        bool CanDrillKick { get; }

        /// <summary>バク宙を使用できるかどうか</summary>
        bool CanBackFlip { get; }
        
        /// <summary>パワードリブルを使用できるかどうか</summary>
        bool CanPowerDribble { get; }

        /// <summary>エイムを使用できるかどうか</summary>
        bool CanAim { get; }
        
        /// <summary>エイムキックを使用できるかどうか</summary>
        bool CanAimKick { get; }
        
        /// <summary>3WAYを使用できるかどうか</summary>
        bool CanThreeWayShot { get; }

        /// <summary>ローリングバーストを使用できるかどうか</summary>
        bool CanRollingBurst { get; }

        /// <summary>アイススキーを使用できるかどうか</summary>
        bool CanIceStep { get; }

        /// <summary>
        /// バースト条件
        /// </summary>
        SnowBallBurstCondition BurstCondition { get; }
        
        #endregion
    }
}
