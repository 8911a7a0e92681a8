/*
 * Holds a working copy of every snowball parameter, read from a SnowBallSettingsRaw asset. The
 * constructor copies all values at once, so they are usable before Zenject calls Initialize.
 * Initialize then subscribes to the asset's OnApplied stream, and each later notification copies
 * the whole set again. Callers read these properties rather than the asset, so they see values as
 * of the last copy.
 */
using UniRx;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    /// 雪玉パラメータを一元管理・解決するサービス層。
    /// 設定アセットの値を現在値として保持し、
    /// 設定が更新された時に値を取り直す。
    /// </summary>
    public class SnowBallSettings : ISnowBallSettings, IInitializable
    {
        /// <summary>
        /// Each property mirrors the raw asset's value of the same meaning and changes only when
        /// ResetSettings runs, so editing the asset without an OnApplied notification leaves these
        /// values stale.
        /// </summary>
        public float MeltingRatePerSeconds { get; private set; }
        public float KickMeltingRatePerSeconds { get; private set; }
        public float PlayableMeltingRatePerSeconds { get; private set; }
        public float DefaultSize { get; private set; }
        public float MaxSize { get; private set; }
        public float MinSize { get; private set; }
        public float MaxSpeed { get; private set; }
        public float AddSizePerWrap { get; private set; }
        /// <summary>
        /// AnimationCurve is a reference type, so these two properties hold the same curve objects
        /// the asset owns; changing a curve's keys affects both sides without any reset.
        /// </summary>
        public AnimationCurve AddFreezeAmountCurvePerWrap { get; private set; }
        public AnimationCurve AddFreezeAmountCurvePerHit { get; private set; }
        public float DefaultDrag { get; private set; }
        public float DefaultAngularDrag { get; private set; }
        public float DefaultFriction { get; private set; }
        public PhysicMaterialCombine DefaultFrictionCombine { get; private set; }
        public float PlayableDrag { get; private set; }
        public float PlayableAngularDrag { get; private set; }
        public float PlayableFriction { get; private set; }
        public float PlayableMoveSpeedOnLaunch { get; private set; }
        public float PlayableRotationSpeedOnLaunch { get; private set; }
        public float PlayableRotationAccelerationOnLaunch { get; private set; }
        public float PlayableMoveSpeed { get; private set; }
        public float PlayableRotationSmooth { get; private set; }
        public float BackFlipedSpeed { get; private set; }
        public float BrowOffDrag { get; private set; }
        public float BrowOffAngularDrag { get; private set; }
        public float BrowOffFriction { get; private set; }
        public PhysicMaterialCombine BrowOffFrictionCombine { get; private set; }
        public float OverrideSpeedOnIce { get; private set; }
        public float PlayableMoveSpeedOnIce { get; private set; }
        public float HorizontalForceOnUpperKickExplosion { get; private set; }
        public float VerticalForceOnUpperKickExplosion { get; private set; }
        public float ForceBreakTime { get; private set; }
        public bool IsHitStopEnable { get; private set; }
        public float HitStopDuration { get; private set; }
        public float AddHealthRateOnKickBack { get; private set; }

        /// <summary>
        /// デフォルトのパラメータ設定にリセットする
        /// </summary>
        public SnowBallSettings(SnowBallSettingsRaw settings)
        {
            // The asset reference must be stored before ResetSettings runs, because every copied
            // value is read through it; a null asset makes this constructor throw
            // NullReferenceException.
            this.settings = settings;
            ResetSettings();
        }

        /// <summary>
        /// 値が更新された時にキャッシュを更新するよう購読する。
        /// </summary>
        public void Initialize()
        {
            // Every notification re-runs the full copy and ignores the notified value. A plain
            // Subject does not replay, so values applied between construction and this call are
            // picked up only at the next notification.
            settings.OnApplied.Subscribe(_ => ResetSettings());
        }

        /// <summary>
        /// 現在のパラメータ値をデフォルトに戻す
        /// </summary>
        private void ResetSettings()
        {
            // Values are copied with no validation, so an ordering such as MinSize ≤ DefaultSize ≤
            // MaxSize holds only if the asset keeps it. The asset's defaults of 1, 3 and 10 keep
            // it.
            MeltingRatePerSeconds = settings.MeltingRatePerSeconds;
            KickMeltingRatePerSeconds = settings.KickMeltingRatePerSeconds;
            PlayableMeltingRatePerSeconds = settings.PlayableMeltingRatePerSeconds;
            DefaultSize = settings.DefaultSize;
            MinSize = settings.MinSize;
            MaxSize = settings.MaxSize;
            MaxSpeed = settings.MaxSpeed;
            AddSizePerWrap = settings.AddSizePerWrap;
            AddFreezeAmountCurvePerWrap = settings.AddFreezeAmountCurvePerWrap;
            AddFreezeAmountCurvePerHit = settings.AddFreezeAmountCurvePerHit;
            DefaultDrag = settings.DefaultDrag;
            DefaultAngularDrag = settings.DefaultAngularDrag;
            DefaultFriction = settings.DefaultFriction;
            DefaultFrictionCombine = settings.DefaultFrictionCombine;
            PlayableDrag = settings.PlayableDrag;
            PlayableAngularDrag = settings.PlayableAngularDrag;
            PlayableFriction = settings.PlayableFriction;
            PlayableMoveSpeedOnLaunch = settings.PlayableMoveSpeedOnLaunch;
            PlayableRotationSpeedOnLaunch = settings.PlayableRotationSpeedOnLaunch;
            PlayableRotationAccelerationOnLaunch = settings.PlayableRotationAccelerationOnLaunnch;
            PlayableMoveSpeed = settings.PlayableMoveSpeed;
            PlayableRotationSmooth = settings.PlayableRotationSmooth;
            BackFlipedSpeed = settings.BackFlipedSpeed;
            BrowOffDrag = settings.BrowOffDrag;
            BrowOffAngularDrag = settings.BrowOffAngularDrag;
            BrowOffFriction = settings.BrowOffFriction;
            BrowOffFrictionCombine = settings.BrowOffFrictionCombine;
            OverrideSpeedOnIce = settings.OverrideSpeedOnIce;
            PlayableMoveSpeedOnIce = settings.PlayableMoveSpeedOnIce;
            HorizontalForceOnUpperKickExplosion = settings.HorizontalForceOnUpperKickExplosion;
            VerticalForceOnUpperKickExplosion = settings.VerticalForceOnUpperKickExplosion;
            ForceBreakTime = settings.ForceBreakTime;
            // The flag and the duration are copied independently, so a nonzero duration is kept
            // even when hit stop is off.
            IsHitStopEnable = settings.IsHitStopEnable;
            HitStopDuration = settings.HitStopDuration;
            AddHealthRateOnKickBack = settings.AddHealthRateOnKickBack;
        }

        /// <summary>
        /// Kept after construction so that each reset re-reads the same asset instance; nothing
        /// here replaces it.
        /// </summary>
        private SnowBallSettingsRaw settings;
    }
}
