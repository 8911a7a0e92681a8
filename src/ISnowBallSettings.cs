/*
 * Raw snow ball tuning: melting rates, size bounds, speeds, wrap and hit curves, drag, friction
 * and combine settings for default, playable and BrowOff states, and kick and hit-stop values. It
 * mirrors ISnowBallParameters member for member, except that it adds PlayableMoveSpeedOnIce and
 * has no Gravity.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public interface ISnowBallSettings
    {
        float MeltingRatePerSeconds { get; }
        float KickMeltingRatePerSeconds { get; }
        float PlayableMeltingRatePerSeconds { get; }
        float DefaultSize { get; }
        /// <summary>
        /// Nothing in this interface ties DefaultSize to lie between MinSize and MaxSize.
        /// </summary>
        float MinSize { get; }
        float MaxSize { get; }
        float MaxSpeed { get; }
        float AddSizePerWrap { get; }
        AnimationCurve AddFreezeAmountCurvePerWrap { get; }
        AnimationCurve AddFreezeAmountCurvePerHit { get; }
        float DefaultDrag { get; }
        float DefaultAngularDrag { get; }
        float DefaultFriction { get; }
        /// <summary>
        /// PhysicMaterialCombine sets how Unity merges this friction with the other collider's, for
        /// example Average or Minimum.
        /// </summary>
        PhysicMaterialCombine DefaultFrictionCombine { get; }
        float PlayableDrag { get; }
        float PlayableAngularDrag { get; }
        float PlayableFriction { get; }
        float PlayableMoveSpeedOnLaunch { get; }
        float PlayableRotationSpeedOnLaunch { get; }
        float PlayableRotationAccelerationOnLaunch { get; }
        float PlayableMoveSpeed { get; }
        float PlayableRotationSmooth { get; }
        float BackFlipedSpeed { get; }

        float BrowOffDrag { get; }

        float BrowOffAngularDrag { get; }

        float BrowOffFriction { get; }

        PhysicMaterialCombine BrowOffFrictionCombine { get; }

        float OverrideSpeedOnIce { get; }

        /// <summary> 操作可能状態の雪玉の移動速度 </summary>
        float PlayableMoveSpeedOnIce { get; }

        float HorizontalForceOnUpperKickExplosion { get; }
        float VerticalForceOnUpperKickExplosion { get; }
        float ForceBreakTime { get; }
        bool IsHitStopEnable { get; }
        float HitStopDuration { get; }
        float AddHealthRateOnKickBack { get; }
    }
}
