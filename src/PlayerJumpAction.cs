/*
 * Drives the player's jump as a fixed-step coroutine that feeds a vertical velocity to the
 * character controller. A jump press, or entering a trampoline, starts a jump with that source's
 * height and duration and raises OnJumped. Every OnJumped restarts a continue timer, and when that
 * timer runs out the animation index returns to 0. Starting a new jump, or calling Cancel,
 * disposes the running coroutine.
 */
using System;
using System.Collections;
using Cysharp.Threading.Tasks;
using UnityEngine;
using Zenject;
using UniRx;
using DarkTonic.MasterAudio;

namespace Gardador.SBW
{
    public class PlayerJumpAction : MonoBehaviour
    {
        [SerializeField, SoundGroup]
        private string jumpSE = "";

        [SerializeField]
        private PlayerCharacterController controller;

        [SerializeField]
        private PlayerHolder holder;

        [SerializeField]
        private PlayerGimmickReciever gimmickReciever;

        [Inject]
        private IPlayerParameters parameters;

        [Inject]
        private IPlayerGamingInput input;

        [Inject]
        private IPlayerActionBehaviour actionBehaviour;

        private readonly CompositeDisposable jumpDisposables = new();
        private readonly Subject<Unit> onJumped = new();
        /// <summary>
        /// Counts down JumpContinueTime after each jump; jumps that chain before it expires keep
        /// advancing the animation index instead of resetting it.
        /// </summary>
        private InternalTimer jumpContinueTimer;

        public bool IsOnJumping { get; private set; }
        public int JumpAnimationIndex { get; private set; }
        /// <summary>
        /// The animation index cycles 0, 1, 2 and then wraps.
        /// </summary>
        public int JumpAnimationCount => 3;
        public IObservable<Unit> OnJumped => onJumped;

        public void Cancel()
        {
            IsOnJumping = false;
            controller.SetJumpVelocity(0f);
            // Clearing the disposables stops the coroutine, so a cancelled jump does not advance
            // the animation index.
            jumpDisposables.Clear();
        }

        public void JumpMovement()
        {
            Jump(parameters.JumpHeight, parameters.JumpDuration);
        }

        private void Awake()
        {
            jumpContinueTimer = new InternalTimer(this);
        }

        private void Start()
        {
            // DistinctUntilChanged plus the true filter turns the button state into one event per
            // press, so holding the button does not jump again on landing.
            this.input.Jump
                .DistinctUntilChanged()
                .TakeUntilDestroy(this)
                .Where(isPressed => isPressed)
                .Where(_ => CanJump())
                .Subscribe(_ =>
                {
                    Jump(parameters.JumpHeight, parameters.JumpDuration);
                    this.onJumped.OnNext(Unit.Default);

                    // ジャンプSE
                    MasterAudio.PlaySoundAndForget(jumpSE);
                });

            // Trampoline jumps bypass CanJump, so they start even when holding something or not
            // grounded.
            gimmickReciever.OnEnterTrampoline
                .TakeUntilDestroy(this)
                .Subscribe(trampolinie =>
                {
                    Jump(trampolinie.JumpHeight, trampolinie.JumpDuration);
                    this.onJumped.OnNext(Unit.Default);

                    // ジャンプSE
                    MasterAudio.PlaySoundAndForget(jumpSE);
                });

            OnJumped
                .TakeUntilDestroy(this)
                .Subscribe(_ =>
                {
                    this.jumpContinueTimer.Start(this.parameters.JumpContinueTime);
                });

            this.jumpContinueTimer.OnFinished
                .TakeUntilDestroy(this)
                .Subscribe(_ =>
                {
                    this.JumpAnimationIndex = 0;
                });
        }

        private void Jump(float jumpHeight, float jumpDuration)
        {
            // Clearing first stops any earlier jump coroutine, so a trampoline hit mid-jump
            // replaces the current arc instead of overlapping it.
            jumpDisposables.Clear();
            Observable.FromCoroutine(() => Internal())
                .Subscribe()
                .AddTo(jumpDisposables);

            // コルーチンを使用する理由は、UniTaskVoidAsyncMethodBuilderのバグ(未特定の条件でUniTaskの処理が走らない)を回避するため
            IEnumerator Internal()
            {
                IsOnJumping = true;
                controller.SetJumpVelocity(float.Epsilon);
                controller.RequestJump();

                float t = 0;
                float animT = 0;
                var fUpdate = new WaitForFixedUpdate();
                // t can pass jumpDuration on the last step, so the curve is sampled slightly past
                // 1 once.
                while (t <= jumpDuration)
                {
                    yield return fUpdate;
                    
                    t += Time.fixedDeltaTime;

                    float newAnimT = parameters.JumpCurve.Evaluate(t / jumpDuration);
                    // Velocity is the curve's change times height, divided by the step time, so
                    // the steps together move the player height times the final curve value.
                    // Example: height 2, step 0.02, curve rising from 0.10 to 0.15 gives 0.05 × 2
                    // / 0.02 = 5 units per second.
                    float animV = (newAnimT - animT) * jumpHeight / Time.fixedDeltaTime;
                    animT = newAnimT;

                    controller.SetJumpVelocity(animV);
                }
                
                IsOnJumping = false;
                controller.SetJumpVelocity(0f);
                // Only a jump that runs to the end advances the index.
                JumpAnimationIndex = (JumpAnimationIndex + 1) % JumpAnimationCount;
            }
        }

        private bool CanJump()
        {
            if (!this.actionBehaviour.CanAction(PlayerActions.Jump))
            {
                return false;
            }
            return !this.holder.IsHolding && this.controller.IsGrounded;
        }

        private void OnDestroy()
        {
            // Stops a jump coroutine that is still running when this object is destroyed.
            this.jumpDisposables.Dispose();
        }
    }
}
