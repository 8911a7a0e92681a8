/*
 * Lets the player ride a snowball. A drill-kick collision, or a hit from a player-owned
 * ball-detect damage, attaches the player to the ball's playable component and disables the
 * character controller. Burst, back flip, OnBreak or Reset detach the player again through Unwrap.
 * IsOnBall and playableBall are set together in StartBallRolling and cleared together in Unwrap.
 * While riding, burst and jump input trigger the two exits when the matching parameters allow
 * them, and each exit can add a hit-stop slow motion.
 */
using System;
using UniRx;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    public class PlayerWrapper : MonoBehaviour, IWrapable
    {
        [SerializeField]
        private PlayerDamageReciever damageReciever;

        [SerializeField]
        private PlayerDrillKick drillKick;

        [SerializeField]
        private PlayerCharacterController controller;

        [SerializeField]
        private PlayerJumpAction jumpAction;

        [Inject]
        private IPlayerParent playerParent;

        [Inject]
        private IPlayerParameters parameters;

        [Inject]
        private ISlowMotionEffector slowMotionEffector;

        [Inject]
        private IPlayerCondition condition;

        [Inject]
        private IPlayerGamingInput input;

        [Inject]
        private IDamageOwner damageOwner;

        [Inject]
        private IPlayerCharacterModel characterModel;

        /// <summary>
        /// Set in StartBallRolling and cleared in Unwrap together with IsOnBall. OnBreak uses
        /// null-conditional calls because it can run while no ball is attached.
        /// </summary>
        private SnowBallPlayable playableBall = null;
        public bool IsOnBall
        {
            get; private set;
        } = false;

        public bool IsPlayable
        {
            get
            {
                return playableBall?.IsPlayable ?? false;
            }
        }

        public bool IsAddComboOnBreak
        {
            get
            {
                return false;
            }
        }

        private readonly Subject<Unit> onBackFliped = new Subject<Unit>();
        public IObservable<Unit> OnBackFliped
        {
            get { return onBackFliped; }
        }

        public Transform WrapParent
        {
            get
            {
                return playerParent.Parent;
            }
        }

        public GameObject WrapObj
        {
            get
            {
                return gameObject;
            }
        }

        /// <summary>
        /// Ends the ride if a ball is attached, then restores the controller. Unlike Reset and the
        /// two exits, it does not call Remove on the ball.
        /// </summary>
        public void OnBreak(Damage damage)
        {
            playableBall?.FinishPlayable();

            Unwrap();
        }

        public bool TryWrap()
        {
            return false;
        }

        public void OnAddedWrapper(SnowBallWrapper wrapper)
        {
        }

        /// <summary>
        /// Remove and FinishPlayable must run before Unwrap, because Unwrap sets playableBall to
        /// null. When the player is not riding, only the controller state is restored.
        /// </summary>
        public void Reset()
        {
            if ( IsOnBall )
            {
                playableBall.Remove(this);
                playableBall.FinishPlayable();
            }

            Unwrap();
        }

        private void Start()
        {
            // The filters run in order on each input: the burst ability must be enabled, the value
            // must be a press (true), and the player must be riding. A press while on foot is
            // ignored.
            input.Burst
                .TakeUntilDestroy(this)
                .Where(_ => parameters.CanRollingBurst)
                .Where(isPressed => isPressed)
                .Where(_ => IsOnBall)
                .Subscribe(_ =>
                {
                    Burst();
                });

            // Uses the same gating for the back flip, so the jump button acts as an exit only
            // while IsOnBall is true.
            input.Jump
                .TakeUntilDestroy(this)
                .Where(_ => parameters.CanBackFlip)
                .Where(isPressed => isPressed)
                .Where(_ => IsOnBall)
                .Subscribe(_ =>
                {
                    BackFlip();
                });

            // Turns a player-owned ball-detect hit into a boarding attempt instead of damage.
            // IsHit is cleared even when CanWrapPlayer refuses, so such a hit never counts as
            // damage while the player is on foot.
            damageReciever.OnRecieved
                .TakeUntilDestroy(this)
                .Where(_ => !IsOnBall)
                .Where(damage => damage.Damage is BallDetectDamage) // ボールを検知した場合
                .Where(damage => damage.Damage.Owner is DamageOwnerPlayer)
                .Subscribe(damage =>
                {
                    // ダメージを受けていない判定にする
                    damage.Result.IsHit = false;

                    SnowBall ball = (damage.Damage as BallDetectDamage).Ball;

                    // 乗れるかどうかチェック
                    if ( ball.Wrapper.CanWrapPlayer(condition) )
                    {
                        // 操作可能フラグが有効の時だけ、操作が効くようにする
                        bool isOperatable = parameters.IsOperatableOnWrapped;

                        // ボールに乗る
                        StartBallRolling(ball, isOperatable);
                    }
                });
        }

        /// <summary>
        /// Detaches from the ball, ends its control and passes 1 to its Burst before moving the
        /// controller. Every step that uses playableBall has to come before Unwrap clears it.
        /// </summary>
        private void Burst()
        {
            playableBall.Remove(this);
            playableBall.FinishPlayable();
            playableBall.Burst(1);

            // MeltPos is read while playableBall is still set. Moving this line after Unwrap would
            // dereference null.
            controller.SetPosition(playableBall.MeltPos);

            Unwrap();

            // Hit-stop is optional and is configured for each exit with its own duration and time
            // scale.
            if ( parameters.IsEnableHitStopOnBurst )
            {
                var duration = parameters.HitStopDurationOnBurst;
                var scale = parameters.HitStopScaleOnBurst;
                slowMotionEffector.Execute(duration, scale);
            }
        }

        private void BackFlip()
        {
            playableBall.Remove(this);
            playableBall.FinishPlayable();
            playableBall.BrowOff();
            // Places the player 1.5 units above MeltPos; for example, (0, 2, 0) becomes (0, 3.5,
            // 0). Unwrap then re-enables the controller, and the jump starts from that point.
            Vector3 safePos = Vector3.up * 1.5f;
            controller.SetPosition(playableBall.MeltPos + safePos);

            Unwrap();

            jumpAction.JumpMovement();

            // The event fires after the jump has been applied, so subscribers see the player
            // already detached.
            onBackFliped.OnNext(Unit.Default);

            if ( parameters.IsEnableHitStopOnBackFlip )
            {
                var duration = parameters.HitStopDurationOnBackFlip;
                var scale = parameters.HitStopScaleOnBackFlip;
                slowMotionEffector.Execute(duration, scale);
            }
        }

        /// <summary>
        /// Resets the controller's scale, rotation and enabled flag and clears the ride state. It
        /// never touches the ball, so callers must finish with playableBall before calling it.
        /// </summary>
        private void Unwrap()
        {
            playableBall = null;
            controller.transform.localScale = Vector3.one;
            controller.SetRotation(Quaternion.identity);
            controller.SetEnable(true);

            IsOnBall = false;
        }
        /// <summary>
        /// Boarding by collision needs, in order: a rolling ability enabled, no current ride, a
        /// collider tagged SnowBall and an active drill kick. After that, the ball must report
        /// CanBePlayable.
        /// </summary>
        private void OnCollisionEnter(Collision other)
        {
            if ( !CanBallRolling() )
            {
                return;
            }

            if ( IsOnBall )
            {
                return;
            }

            if ( !other.gameObject.CompareTag("SnowBall") )
            {
                return;
            }

            if ( !drillKick.IsPlaying ) // アクション中でない場合は反応させない
            {
                return;
            }

            var ball = other.gameObject.GetComponent<SnowBall>();
            if ( ball.Playable.CanBePlayable )
            {
                // Collision boarding always gives control. The damage path instead depends on
                // IsOperatableOnWrapped.
                StartBallRolling(ball, true);
            }
        }

        private bool CanBallRolling()
        {
            return parameters.CanBackFlip || parameters.CanRollingBurst;
        }

        private void StartBallRolling(SnowBall ball, bool isOperatable)
        {
            // Both the collision path and the damage path call this method, so this guard stops
            // the player from boarding twice.
            if ( IsOnBall )
            {
                return;
            }

            // 接続状態の更新
            ball.Condition.SetDamageOwner(damageOwner);
            // The ball takes this player as damage owner and uses the player's burst condition
            // before the player is attached to it.
            ball.Condition.SetBurstCondition(parameters.BurstCondition);

            playableBall = ball.Playable;
            controller.SetEnable(false);
            playableBall.Add(this);

            // When not operatable, the player is still attached and the controller stays disabled,
            // but the ball gets no input and no start direction.
            if ( isOperatable )
            {
                playableBall.SetStartForward(transform.forward);
                playableBall.StartPlayable(input);
            }

            // IsOnBall is set only after the player is attached, and the Kick voice plays on every
            // boarding.
            IsOnBall = true;

            PlayerCharacterVoice.PlaySoundAndForget(characterModel.CharacterType, "Kick");
        }
    }
}
