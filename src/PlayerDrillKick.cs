/*
 * Runs the airborne drill kick. Pressing the button in the air, when not holding and when both the
 * action and the parameters allow it, disables the body trigger, zeroes velocity and raises
 * OnKicked. Play then orients the player, enables the trigger and sets IsPlaying. While playing,
 * FixedUpdate steers and drives a falling velocity and Update tilts the model. Contact with a
 * drill-kick target or a ground-mask layer spawns a shock wave and calls Stop.
 * CreateShockWaveDamage is also used by PlayerDamageReciever to counter rolling attacks.
 */
using System;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using UniRx;
using UnityEngine;
using Zenject;
namespace Gardador.SBW
{
    public class PlayerDrillKick : MonoBehaviour
    {
        [SerializeField]
        private PlayerCharacterController controller;

        [SerializeField]
        private PlayerRotator rotator;

        [SerializeField]
        private PlayerHolder holder;

        [SerializeField]
        private Transform model;

        [SerializeField]
        private BoxCollider damageArea;

        [SerializeField]
        private GameObject impactEffectNormalPrefab;

        [SerializeField]
        private GameObject impactEffectWidePrefab;

        [SerializeField]
        private TriggerEventObserver drillKickTrigger;

        [SerializeField, SoundGroup]
        private string spinSE = "";

        [SerializeField, SoundGroup]
        private string landSE = "";

        private LayerMask groundMask;

        [Inject] private IPlayerParameters parameters;
        [Inject] private ISlowMotionEffector slowMotionEffector;
        [Inject] private IPlayerGamingInput input;
        [Inject] private IDamageOwner damageOwner;
        [Inject] private IPlayerActionBehaviour actionBehaviour;
        [Inject] private IPlayer player;

        public bool IsPlaying { get; private set; }

        private readonly Subject<Unit> onKicked = new Subject<Unit>();
        public IObservable<Unit> OnKicked => onKicked;

        public void Play()
        {
            // Defaults to the current yaw with pitch and roll dropped; any move input replaces it
            // with the rotator's target angle.
            Quaternion targetRotation = Quaternion.Euler(0, transform.rotation.eulerAngles.y, 0);
            if (input.MoveDirection.Value != Vector2.zero)
            {
                float targetY = rotator.GetTargetRotationY(input.MoveDirection.Value);
                targetRotation = Quaternion.Euler(0, targetY, 0);
            }

            drillKickTrigger.gameObject.SetActive(true);

            transform.rotation = targetRotation;
            IsPlaying = true;

            MasterAudio.PlaySoundAndForget(spinSE);
        }

        public void Stop()
        {
            IsPlaying = false;

            // Stop also zeroes velocity and removes the model's tilt, while Reset only clears the
            // flag.
            controller.SetVelocity(Vector3.zero);

            model.localRotation = Quaternion.identity;
        }

        public void Reset()
        {
            IsPlaying = false;
        }

        public DrillKickShockWaveDamage CreateShockWaveDamage()
        {
            Vector3 center = controller.transform.position;
            float horizontalForce = parameters.HorizontalDrillKickForce;
            float verticalForce = parameters.VerticalDrillKickForce;

            // The damage amount is zero and the explosion force is centred on the player, so
            // targets are pushed away from where the kick lands.
            var force = new ExplosionForce(center, verticalForce, horizontalForce);
            var shockWaveDamage = new DrillKickShockWaveDamage(0, force);

            shockWaveDamage.SetDamageOwner(damageOwner);

            return shockWaveDamage;
        }

        private void Awake()
        {
            // The bits are combined per layer name, so a collider on any of these layers ends the
            // kick as ground.
            int mask = 1 << LayerMask.NameToLayer("Ground");
            mask |= 1 << LayerMask.NameToLayer("Default");
            mask |= 1 << LayerMask.NameToLayer("Obstacle");
            mask |= 1 << LayerMask.NameToLayer("BlockPlayerOnly");
            mask |= 1 << LayerMask.NameToLayer("IgnorePenetrationBallOnly");
            groundMask = mask;
        }

        private void Start()
        {
            input.DrillKick
                .TakeUntilDestroy(this)
                .Where(value => value)
                .Where(_ => CanKick())
                .Subscribe(_ =>
                {
                    drillKickTrigger.gameObject.SetActive(false);
                    controller.SetVelocity(Vector3.zero);
                    onKicked.OnNext(Unit.Default);
                });

            // The trigger stays active after Stop, so the IsPlaying filter keeps later contacts
            // from acting.
            drillKickTrigger.OnEnter
                .TakeUntilDestroy(this)
                .Where(_ => IsPlaying)
                .Subscribe(other => OnBodyTriggered(other));

            // The area is scaled once here. For example, a size of (2,1,2) with multiplier 1.5
            // becomes (3,1.5,3).
            damageArea.size *= parameters.DrillKickWaveRangeMultiplier;
        }

        private void Update()
        {
            if (!IsPlaying) return;

            float magnitude = input.MoveDirection.Value.magnitude;
            // Tilt scales with stick magnitude: DrillKickTilt 20 at half input gives -10 degrees
            // about the model's x axis.
            float tilt = -parameters.DrillKickTilt * magnitude;

            model.localRotation = Quaternion.Euler(new Vector3(tilt, 0, 0));
        }

        private void FixedUpdate()
        {
            if (!IsPlaying) return;

            rotator.Rotate(parameters.RotationSmoothCurveOnDrillKick, input.MoveDirection.Value);

            // Moves along the facing direction only while there is input, always adds the fixed
            // drop speed downward, and when grounded projects the velocity onto the ground's
            // slope.
            Vector3 velocity = (input.MoveDirection.Value != Vector2.zero ? transform.forward : Vector3.zero)
                                * parameters.DrillKickMoveSpeed;

            velocity.y -= parameters.DrillKickDropSpeed;

            if (controller.IsGrounded)
            {
                velocity = Vector3.ProjectOnPlane(velocity, controller.GroundNormal);
            }

            controller.SetVelocity(velocity);
        }

        private void OnBodyTriggered(Collider other)
        {
            // Only solid colliders count; other triggers are ignored.
            if (other.isTrigger)
            {
                return;
            }

            if (other.gameObject.TryGetComponent<IDrillKickApplicable>(out var drillKickApplicable))
            {
                drillKickApplicable.ApplyDrillKick();

                if (parameters.IsEnableHitStopOnDrillKick)
                {
                    slowMotionEffector.Execute(parameters.HitStopDurationOnDrillKick, parameters.HitStopScaleOnDrillKick);
                }

                // A penetrable target keeps the kick going after being hit.
                if (!drillKickApplicable.CanPenetrate)
                {
                    SpawnShockWave();

                    Stop();
                }

                return;
            }

            if (groundMask.Includes(other.gameObject.layer))
            {
                SpawnShockWave();

                Stop();

                return;
            }
        }

        private void SpawnShockWave()
        {
            // QueryTriggerInteraction.Collide includes trigger colliders, so receivers on trigger
            // volumes are hit too.
            IEnumerable<IDamageApplicable> injectables = damageArea.GetAreaComponents<IDamageApplicable>(-1, QueryTriggerInteraction.Collide);

            DrillKickShockWaveDamage damage = CreateShockWaveDamage();

            foreach (IDamageApplicable component in injectables)
            {
                component.ApplyDamage(damage);
            }

            GameObject impactEffectPrefab = impactEffectNormalPrefab;
            if (player.AbilitySlot.HasAnyAbility(AbilityType.PrinceOfGrandRotation))
            {
                impactEffectPrefab = impactEffectWidePrefab;
            }

            // Spawned unparented at the player's position, using the prefab's own rotation.
            Instantiate(impactEffectPrefab, transform.position, impactEffectPrefab.transform.rotation);

            MasterAudio.PlaySoundAndForget(landSE);
        }

        private bool CanKick()
        {
            if (holder.IsHolding) return false;
            if (controller.IsGrounded) return false;
            return actionBehaviour.CanAction(PlayerActions.DrillKick) && parameters.CanDrillKick;
        }
    }
}
