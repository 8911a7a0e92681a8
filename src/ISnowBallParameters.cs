using UnityEngine;
using UniRx;


namespace Gardador.SBW
{
    /// <summary>
    /// Runtime snowball tuning; values are per second unless noted.
    /// </summary>
    public interface ISnowBallParameters
    {
        /// <summary> 雪玉の溶ける速度 </summary>
        float MeltingRatePerSeconds { get; }
        /// <summary> 雪玉がキックされた時点で減らす量(1秒あたりの値) </summary>
        float KickMeltingRatePerSeconds { get; }
        /// <summary> 雪玉が操作可能時に減る溶解量 </summary>
        float PlayableMeltingRatePerSeconds { get; }
        /// <summary> 雪玉の初期サイズ </summary>
        float DefaultSize { get; }
        /// <summary> 雪玉の最小サイズ </summary>
        float MinSize { get; }
        /// <summary> 雪玉の最大サイズ </summary>
        float MaxSize { get; }
        /// <summary> 最大速度 </summary>
        float MaxSpeed { get; }
        /// <summary> 周回ごとに増加するサイズ </summary>
        float AddSizePerWrap { get; }
        /// <summary> 周回ごとに増加する溶解量のカーブ関数 </summary>
        AnimationCurve AddFreezeAmountCurvePerWrap { get; }
        /// <summary> 衝突ごとに増加する溶解量のカーブ関数 </summary>
        AnimationCurve AddFreezeAmountCurvePerHit { get; }
        /// <summary> 通常時の雪玉の空気抵抗の大きさ </summary>
        float DefaultDrag { get; }
        /// <summary> 通常時の雪玉の角速度抵抗の大きさ </summary>
        float DefaultAngularDrag { get; }
        /// <summary> 通常時の雪玉の摩擦係数 </summary>
        float DefaultFriction { get; }
        /// <summary> 通常時の雪玉の摩擦結合方法 </summary>
        PhysicMaterialCombine DefaultFrictionCombine { get; }
        /// <summary> 操作可能時(放射線面の上にいる場合を除く)の雪玉の空気抵抗の大きさ </summary>
        float PlayableDrag { get; }
        /// <summary> 操作可能時(放射線面の上にいる場合を除く)の雪玉の角速度抵抗の大きさ </summary>
        float PlayableAngularDrag { get; }
        /// <summary> 操作可能時(放射線面の上にいる場合を除く)の雪玉の摩擦係数 </summary>
        float PlayableFriction { get; }
        /// <summary> 雪玉が放射線面にいる場合の初速係数 </summary>
        float PlayableMoveSpeedOnLaunch { get; }
        /// <summary>
        /// Rotation speed when launched in the playable state.
        /// </summary>
        float PlayableRotationSpeedOnLaunch { get; }
        /// <summary>
        /// Rotation acceleration when launched in the playable state.
        /// </summary>
        float PlayableRotationAccelerationOnLaunch { get; }

        /// <summary> 操作可能時の雪玉の移動速度 </summary>
        float PlayableMoveSpeed { get; }

        /// <summary> 操作可能時の雪玉のローテーション速度 </summary>
        float PlayableRotationSmooth { get; }
        /// <summary> 背面カタパルトで打ち出した時の速度 </summary>
        float BackFlipedSpeed { get; }

        /// <summary> ブローオフ状態の雪玉の空気抵抗の大きさ </summary>
        float BrowOffDrag { get; }

        /// <summary> ブローオフ状態の雪玉の角速度抵抗の大きさ </summary>
        float BrowOffAngularDrag { get; }

        /// <summary> ブローオフ状態の雪玉の摩擦係数 </summary>
        float BrowOffFriction { get; }

        /// <summary> ブローオフ状態の雪玉の摩擦結合方法 </summary>
        PhysicMaterialCombine BrowOffFrictionCombine { get; }

        /// <summary> ブローオフ状態ではないときに、氷の上にいてエッジ移動時の移動速度 </summary>
        float OverrideSpeedOnIce { get; }
        /// <summary> 打ち上げ中に攻撃を行ったときの打ち上げ時水平方向の力 </summary>
        float HorizontalForceOnUpperKickExplosion { get; }
        /// <summary> 打ち上げ中に攻撃を行ったときの打ち上げ時垂直方向の力 </summary>
        float VerticalForceOnUpperKickExplosion { get; }
        /// <summary> キックしてから強制的に減速するまでの時間 </summary>
        float ForceBreakTime { get; }
        /// <summary> ヒットストップ演出を行うかどうかのフラグ </summary>
        bool IsHitStopEnable { get; }

        /// <summary>
        /// ヒットストップ演出の再生時間
        /// </summary>
        float HitStopDuration { get; }

        /// <summary>溶解量回復倍率</summary>
        float AddHealthRateOnKickBack { get; }

        /// <summary>
        /// Gravity vector applied to snowballs, which may differ from the global physics gravity.
        /// </summary>
        Vector3 Gravity { get; }
    }
}
