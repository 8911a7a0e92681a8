/*
 * Stores the snowball tuning values as a ScriptableObject asset edited in the Unity inspector, and
 * exposes each value through a read-only property. The properties never write back, so the fields
 * change only through the inspector or through serialization. ApplyParams sends a bare signal
 * through OnApplied. Listeners such as SnowBallSettings respond by re-reading every property, so
 * the signal carries no data of its own.
 */
using System;
using UniRx;
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// 雪玉に関するパラメータを保持するScriptableObject。
    /// 環境から読み込み、デフォルト値として公開する。
    /// </summary>
    [CreateAssetMenu(menuName = "SnowBros/Settings/SnowBall")]
    public class SnowBallSettingsRaw : ScriptableObject
    {
        /// <summary>
        /// パラメータが読み込まれた時のイベント
        /// </summary>
        public IObservable<Unit> OnApplied => onApplied;
        /// <summary>
        /// Each getter returns its serialized field directly with no clamping or conversion, so an
        /// out-of-range inspector value reaches readers unchanged.
        /// </summary>
        public float MeltingRatePerSeconds => meltingRatePerSeconds;
        public float KickMeltingRatePerSeconds => kickMeltingRatePerSeconds;
        public float PlayableMeltingRatePerSeconds => playableMeltingRatePerSeconds;
        public float DefaultSize => defaultSize;
        public float MinSize => minSize;
        public float MaxSize => maxSize;
        public float MaxSpeed => maxSpeed;
        public float AddSizePerWrap => addSizePerWrap;
        public AnimationCurve AddFreezeAmountCurvePerWrap => addFreezeAmountCurvePerWrap;
        public AnimationCurve AddFreezeAmountCurvePerHit => addFreezeAmountCurvePerHit;
        public float DefaultDrag => defaultDrag;
        public float DefaultAngularDrag => defaultAngularDrag;
        public float DefaultFriction => defaultFriction;
        public PhysicMaterialCombine DefaultFrictionCombine => defaultFrictionCombine;
        public float PlayableDrag => playableDrag;
        public float PlayableAngularDrag => playableAngularDrag;
        public float PlayableFriction => playableFriction;
        public float PlayableMoveSpeedOnLaunch => playableMoveSpeedOnLaunch;
        public float PlayableRotationSpeedOnLaunch => playableRotationSpeedOnLaunch;
        public float PlayableRotationAccelerationOnLaunnch => playableRotationAccelerationOnLaunch;
        public float PlayableMoveSpeed => playableMoveSpeed;
        public float PlayableRotationSmooth => playableRotationSmooth;
        public float BackFlipedSpeed => backFlipedSpeed;
        public float BrowOffDrag => browOffDrag;
        public float BrowOffAngularDrag => browOffAngularDrag;
        public float BrowOffFriction => browOffFriction;
        public PhysicMaterialCombine BrowOffFrictionCombine => browOffFrictionCombine;
        public float OverrideSpeedOnIce => overrideSpeedOnIce;
        public float PlayableMoveSpeedOnIce => playableMoveSpeedOnIce;
        public float HorizontalForceOnUpperKickExplosion => horizontalForceOnUpperKickExplosion;
        public float VerticalForceOnUpperKickExplosion => verticalForceOnUpperKickExplosion;
        public float ForceBreakTime => forceBreakTime;
        public bool IsHitStopEnable => isHitStopEnable;
        public float HitStopDuration => hitStopDuration;
        public float AddHealthRateOnKickBack => addHealthRateOnKickBack;

        /// <summary>
        /// パラメータが保存/更新された際のイベント
        /// </summary>
        private void ApplyParams()
        {
            // Delivers Unit.Default synchronously to the current subscribers only; subscribers
            // added later never receive it.
            onApplied.OnNext(Unit.Default);
        }
        #region Inspectorに表示する値
        /// <summary>
        /// The initializers supply the values for a newly created asset. Once an asset is saved,
        /// Unity loads the stored values over them, so changing a number here leaves existing
        /// assets unchanged.
        /// </summary>
        [SerializeField, Header("雪玉の溶ける割合（通常時）/sec")]
        private float meltingRatePerSeconds = 0.1f;
        [SerializeField, Header("雪玉の溶ける割合（キック時）/sec")]
        private float kickMeltingRatePerSeconds = 0.2f;
        [SerializeField, Header("雪玉の溶ける割合（雪玉転がり時）/sec")]
        private float playableMeltingRatePerSeconds = 0.2f;
        [SerializeField, Header("デフォルトサイズ")]
        private float defaultSize = 3f;
        [SerializeField, Header("最小サイズ")]
        private float minSize = 1f;
        [SerializeField, Header("最大サイズ")]
        private float maxSize = 10f;
        [SerializeField, Header("最高速度")]
        private float maxSpeed = 100f;
        [SerializeField, Header("通常時の雪玉の抗力")]
        private float defaultDrag = 2f;
        [SerializeField, Header("通常時の雪玉の回転抗力")]
        private float defaultAngularDrag = 0.2f;
        [SerializeField, Header("通常時の雪玉の摩擦")]
        private float defaultFriction = 10f;
        /// <summary>
        /// This field has no Header, so in the inspector it appears right under the friction label
        /// above. The combine mode decides how this friction merges with the friction of the other
        /// collider.
        /// </summary>
        [SerializeField]
        private PhysicMaterialCombine defaultFrictionCombine = PhysicMaterialCombine.Maximum;
        [SerializeField, Header("ゲージ0以下での強制破壊時間")]
        private float forceBreakTime = 5f;
        [SerializeField, Header("キック時の雪玉の回転抗力")]
        private float browOffAngularDrag = 0.05f;
        [SerializeField, Header("キック時の雪玉の摩擦")]
        private float browOffFriction = 0.6f;
        [SerializeField, Header("アッパーキック着弾時の爆発力（水平方向）")]
        private float horizontalForceOnUpperKickExplosion = 5f;
        [SerializeField, Header("アッパーキック着弾時の爆発力（垂直方向）")]
        private float verticalForceOnUpperKickExplosion = 5f;
        [SerializeField, Header("雪玉転がり時の雪玉の抗力")]
        private float playableDrag = 1f;
        [SerializeField, Header("雪玉転がり時の雪玉の回転抗力")]
        private float playableAngularDrag = 1f;
        [SerializeField, Header("雪玉転がり時の雪玉の摩擦")]
        private float playableFriction = 1f;
        [SerializeField, Header("雪玉転がり開始時の初速")]
        private float playableMoveSpeedOnLaunch = 60f;
        [SerializeField, Header("雪玉転がり開始時の回転速度")]
        private float playableRotationSpeedOnLaunch = 5f;
        [SerializeField, Header("雪玉転がり開始時の回転加速度")]
        private float playableRotationAccelerationOnLaunch = 5f;
        [SerializeField, Header("雪玉転がり時の速度")]
        private float playableMoveSpeed = 50f;
        [SerializeField, Header("雪玉転がり時の旋回にかかる時間")]
        private float playableRotationSmooth = 5f;
        [SerializeField, Header("バックフリップ後の速度")]
        private float backFlipedSpeed = 30f;
        [SerializeField, Header("巻き込み敵数に対するサイズ増加具合")]
        private float addSizePerWrap = 0.34f;
        /// <summary>
        /// This curve has no initializer, so a new asset starts without authored keys, and the
        /// curve must be shaped in the inspector before it gives meaningful values.
        /// </summary>
        [SerializeField, Header("敵のHit数に対するゲージ回復割合")]
        private AnimationCurve addFreezeAmountCurvePerHit;
        /// <summary>
        /// Unlike the drag values around it, this field has no initializer, so a new asset starts
        /// with a kick drag of 0.
        /// </summary>
        [SerializeField, Header("キック時の雪玉の抗力")]
        private float browOffDrag;
        [SerializeField, Header("氷の床での速度（蹴りだし後）")]
        private float overrideSpeedOnIce = 50f;
        [SerializeField,Header("氷の床での速度（雪玉転がり中）")]
        private float playableMoveSpeedOnIce = 10f;
        /// <summary>
        /// This field is also uninitialized, so a new asset starts with the enum's zero value as
        /// its combine mode after a kick.
        /// </summary>
        [SerializeField]
        private PhysicMaterialCombine browOffFrictionCombine;
        [SerializeField, Header("巻き込み敵数に対するゲージ回復割合")]
        private AnimationCurve addFreezeAmountCurvePerWrap;
        /// <summary>
        /// Stored separately from hitStopDuration; turning hit stop off leaves the duration
        /// unchanged.
        /// </summary>
        [SerializeField,Header("ヒットストップの有無")]
        private bool isHitStopEnable = true;
        [SerializeField,Header("ヒットストップ時間")]
        private float hitStopDuration = 0.25f;
        [SerializeField, Header("蹴り返し時のHP回復割合")]
        private float addHealthRateOnKickBack = 0.5f;
        #endregion
        /// <summary>
        /// The Subject is readonly and is not serialized, so each loaded instance creates a fresh
        /// one with no subscribers. Nothing here completes it, so subscriptions stay open.
        /// </summary>
        private readonly Subject<Unit> onApplied = new();
    }
}
