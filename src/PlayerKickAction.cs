/*
 * Performs the player's kick when the kick input arrives, no cooldown is running, the kick action
 * is allowed and the player is grounded. While aiming, one aim kick sends the aimed object forward
 * or upward. Otherwise an area kick is tried at once and again every frame until its timer ends or
 * something is hit. Either way the cooldown starts for areaKickDuration, and the kick effect,
 * voice and sound play. Kicked snowballs get this player's damage owner and burst condition.
 */
using System;
using UnityEngine;
using UnityEngine.InputSystem;
using Zenject;
using UniRx;
using UniRx.Triggers;
using DarkTonic.MasterAudio;

namespace Gardador.SBW
{
    public class PlayerKickAction : MonoBehaviour
    {
        public enum KickType
        {
            AreaKick,
            UpperKick,
            AimKick,
        }

        [SerializeField]
        private PlayerCharacterController controller;
        [SerializeField]
        private PlayerAim playerAim;
        [SerializeField]
        private PlayerKickableFocus kickableFocus;
        [SerializeField]
        private PlayerKickEffect kickEffect;

        /// <summary>
        /// Both the area-kick window and the cooldown use this value, so a new kick can start only
        /// after the window has ended.
        /// </summary>
        [SerializeField, Header("その場キック判定有効時間")]
        private float areaKickDuration = 0.3f;

        [SerializeField, SoundGroup]
        private string kickSE = "";

        [SerializeField, SoundGroup]
        private string snowballKickSE = "";

        [SerializeField]
        private Vector3 kickBackCounterOffset;

        [Inject]
        private IPlayerParameters parameters;
        [Inject]
        private IGamepadVibrationEventTrigger vibrationEventer;
        [Inject]
        private IPlayerGamingInput gamingInput;
        [Inject]
        private IDamageOwner damageOwner;
        [Inject]
        private IPlayerCharacterModel characterModel;
        [Inject]
        private IPlayerActionBehaviour actionBehaviour;
        [Inject]
        private IKickBackBonusView kickBackBonusView;
        [Inject]
        private IPlayer player;

        private InternalTimer activeKickAreaTimer;
        private InternalTimer coolDownTimer;

        /// <summary>
        /// Area kicks report AreaKick when the kick starts, whether or not anything is hit; aim
        /// kicks report after the impact.
        /// </summary>
        private readonly Subject<KickType> onKicked = new();

        public IObservable<KickType> OnKicked => onKicked;

        private void Awake()
        {
            activeKickAreaTimer = new InternalTimer(this);
            coolDownTimer = new InternalTimer(this);
        }

        private void Start()
        {
            this.gamingInput.OnKicked
                .TakeUntilDestroy(this)
                .Where(_ => CanKick())
                .Subscribe(_ =>
                {
                    Kick();
                });
        }

        private void Update()
        {
            // Keeps the area kick live for its window, so a kickable that enters focus shortly
            // after the press is still hit.
            if (this.activeKickAreaTimer.IsActive)
            {
                AreaKick();
            }
        }

        private void Kick()
        {
            if (playerAim.IsOnAim.Value)
            {
                AimKick();
            }
            else
            {
                this.activeKickAreaTimer.Start(this.areaKickDuration);
                AreaKick();
                this.onKicked.OnNext(KickType.AreaKick);
            }

            this.coolDownTimer.Start(this.areaKickDuration);
            this.kickEffect.PlayKickEffect();
            PlayerCharacterVoice.PlaySoundAndForget(characterModel.CharacterType, "Kick");
            MasterAudio.PlaySoundAndForget(kickSE);
        }

        private void AreaKick()
        {
            // Uses the nearest kickable chosen by the focus component; nothing happens if it is
            // null or not currently kickable.
            var target = this.kickableFocus.CurrentKickable;

            if (target != null && target.IsKickable)
            {
                // The force points along the controller's facing and is scaled by KickForce.
                Vector3 force = this.controller.transform.forward * this.parameters.KickForce;
                SetKickParameters(target);
                target.Kick(force);
                this.kickEffect.PlayImpactEffect(
                    target.FieldObject,
                    this.transform.position + Vector3.up * (this.controller.Height * 0.5f));
                MasterAudio.PlaySoundAndForget(snowballKickSE);
                KickVibration();

                //その場キックがヒットしたら、発生中の判定はストップする
                this.activeKickAreaTimer.Stop();

                // キック文字を出現させる
                if (target.AdditionalKickedCount > 0)
                {
                    // The key is passed with the additional kicked count under the argument name
                    // "0". The text is placed at the player's height above this position, plus
                    // kickBackCounterOffset.
                    var key = "Ingame_KickBackAdded";
                    var position = this.transform.position + Vector3.up * player.Height + kickBackCounterOffset;
                    var parameter = new System.Collections.Generic.Dictionary<string, object> { { "0", target.AdditionalKickedCount } };


                    kickBackBonusView.Spawn(position, key, parameter);
                }
            }
        }

        private void AimKick()
        {
            // Reached only while IsOnAim is true, and targets the aimed object instead of the
            // focused kickable.
            var target = this.playerAim.AimableObj;

            this.kickEffect.PlayImpactEffect(
                target.FieldObject,
                this.transform.position + Vector3.up * (this.controller.Height * 0.5f));

            SetKickParameters(target);

            // This default is always replaced by one of the two branches below.
            KickType kickType = KickType.AreaKick;
            if (this.playerAim.IsForwardAim)
            {
                Vector3 force = this.playerAim.GetHorizontalAimKickForce();
                // In both branches the force is read before the aim is cancelled.
                this.playerAim.Cancel();
                target.AimKick(force);
                kickType = KickType.AimKick;
            }
            else
            {
                Vector3 force = this.playerAim.GetVerticalAimKickForce();
                this.playerAim.Cancel();
                target.UpperKick(force);
                kickType = KickType.UpperKick;
            }

            MasterAudio.PlaySoundAndForget(snowballKickSE);
            KickVibration();

            onKicked.OnNext(kickType);
        }

        private void SetKickParameters(IFieldObject fieldObject)
        {
            // Targets that are not snowballs, or have no object, get no owner or burst settings,
            // but the caller still kicks them.
            if (fieldObject == null || fieldObject.FieldObject == null)
            {
                return;
            }

            if (fieldObject.FieldObject.TryGetComponent<SnowBall>(out var snowball))
            {
                snowball.Condition.SetDamageOwner(damageOwner);
                snowball.Condition.SetBurstCondition(this.parameters.BurstCondition);
            }
        }

        private bool CanKick()
        {
            if (this.coolDownTimer.IsActive)
            {
                return false;
            }

            return this.actionBehaviour.CanAction(PlayerActions.Kick) &&
                this.controller.IsGrounded;
        }

        private void KickVibration()
        {
            // Vibration goes to the gamepad of this player's own input device.
            Gamepad gamepad = this.gamingInput.Input.GetDevice<Gamepad>();
            this.vibrationEventer.Vibration(
                new GamepadVibrationEventParam(gamepad, 0f, 0.8f, 0.2f));
        }
    }
}
