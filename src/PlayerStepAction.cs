/*
 * Runs the ice step: a short dash along a curve, started by the step input. Start lets the input
 * through only when the IceStep action is allowed and the player is grounded. Step cancels any
 * running step, fixes the direction, starts the movement coroutine through a CompositeDisposable,
 * then notifies OnStarted. The coroutine grants invincibility, plays the sound, may place an ice
 * trap paid from the shooter's gauge, and then sets velocity on each fixed update from the curve.
 * Stop clears the coroutine and the IsOnSteping flag, and OnDestroy disposes of what remains.
 */
using UniRx;
using UnityEngine;
using Zenject;
using DarkTonic.MasterAudio;
using System.Collections;
using System;

namespace Gardador.SBW
{
    /// <summary>
    /// ステップの処理を司るクラス
    /// </summary>
    public class PlayerStepAction : MonoBehaviour
    {
        [SerializeField, SoundGroup] private string stepSE = "";

        [SerializeField]
        private PlayerCharacterController controller = null;

        [SerializeField]
        private PlayerRotator rotator = null;

        [SerializeField]
        private PlayerIceTrapSpawner trapSpawner = null;
        [SerializeField]
        private PlayerIceShooter shooter = null;

        [Inject]
        private IPlayerParameters parameters = null;
        [Inject]
        private IPlayerConditionSetter condition = null;
        [Inject]
        private IPlayerGamingInput input = null;
        [Inject]
        private IPlayerActionBehaviour actionBehaviour = null;

        /// <summary>
        /// ステップ移動方向のプロパティの取得
        /// </summary>
        public Vector3 StepDirection { get; private set; }

        /// <summary>
        /// ステップ移動中かどうかプロパティの取得
        /// </summary>
        public bool IsOnSteping { get; private set; }

        /// <summary>
        /// ステップを開始したとき通知されるObservableプロパティの取得
        /// </summary>
        public IObservable<Unit> OnStarted => onStarted;
        /// <summary>
        /// Notified after the direction is fixed and the coroutine has started, so listeners can
        /// read StepDirection.
        /// </summary>
        private readonly Subject<Unit> onStarted = new Subject<Unit>();

        /// <summary>
        /// ステップ移動を終了する
        /// </summary>
        public void Stop()
        {
            // Disposing the coroutine subscription stops the step midway. IsOnSteping is reset
            // here because the coroutine's own reset at its end will not run.
            disposables.Clear();
            IsOnSteping = false;
        }

        private void Start()
        {
            input.Step.Where(value => value)
                .Where(_ => CanStep())
                .TakeUntilDestroy(this)
                .Subscribe(_ =>
                {
                    Step();
                });
        }


        /// <summary>
        /// Holds only the current step's coroutine subscription; Clear disposes it but leaves the
        /// container usable for the next step.
        /// </summary>
        private readonly CompositeDisposable disposables = new CompositeDisposable();

        /// <summary>
        /// ステップ移動を開始する
        /// </summary>
        private void Step()
        {
            // Cancels a step already running so two coroutines never set velocity at the same
            // time.
            Stop();

            // Stepの前にDecide方向する
            DecideStepDirection();

            Observable.FromCoroutine(StepMovement)
                .Subscribe()
                .AddTo(disposables);

            onStarted.OnNext(Unit.Default);
        }

        private IEnumerator StepMovement()
        {
            // ステップ開始の初期化
            IsOnSteping = true;
            // Invincibility and the sound start at the first frame of the step, before any
            // movement.
            condition.SetInvincible(parameters.InvincibleTimeOnStep);
            MasterAudio.PlaySoundAndForget(stepSE);

            // 附箋の設置判定と距離計算処理直前に設置判定を行う

            if (parameters.CanIceStep)
            {
                TrySpawnTrap();
            }

            // prev is the curve value from the previous step, so each velocity covers only the
            // curve's increase since then.
            float t = 0;
            float prev = 0;

            var waiter = new WaitForFixedUpdate();

            // ステップ移動
            while (t <= parameters.StepDuration)
            {
                // Waiting for the fixed update before the first move keeps the velocity in step
                // with physics.
                yield return waiter;

                t += Time.fixedDeltaTime;

                float evaluate = parameters.StepCurve.Evaluate(t / parameters.StepDuration);
                // Turns the curve increase into a velocity. With a distance of 4, a fixed delta of
                // 0.02 and a curve rise of 0.05, the velocity is 0.05 * 4 / 0.02 = 10, moving 0.2
                // in that step. Because prev starts at 0, the total distance is StepDistance times
                // the last curve value.
                float velocity = (evaluate - prev) * parameters.StepDistance / Time.fixedDeltaTime;
                prev = evaluate;

                Vector3 value = StepDirection * velocity;
                controller.SetVelocity(value);
            }

            IsOnSteping = false;
        }



        /// <summary>
        /// ステップを行えるかどうか判定する
        /// </summary>
        /// <returns></returns>
        private bool CanStep() => actionBehaviour.CanAction(PlayerActions.IceStep) && controller.IsGrounded;

        /// <summary>
        /// ステップ移動する方向を決定する
        /// </summary>
        private void DecideStepDirection()
        {
            // With no input the step goes straight back from the facing direction, flattened to
            // horizontal and normalized.
            Vector3 stepDirection = -transform.forward;
            stepDirection.y = 0;
            StepDirection = stepDirection.normalized;

            // キー入力中であれば、入力方向へ回転のみ
            if (input.MoveDirection.Value != Vector2.zero)
            {
                // The input is converted to a world yaw relative to the camera. The rotation only
                // builds the direction vector; the character's facing is not changed here.
                float targetDirectionY = rotator.GetTargetRotationY(input.MoveDirection.Value);

                Quaternion rotation = Quaternion.Euler(0, targetDirectionY, 0);
                StepDirection = rotation * Vector3.forward;
            }
        }

        /// <summary>
        /// トラップを設置する
        /// </summary>
        /// <returns>設置できたか</returns>
        private bool TrySpawnTrap()
        {
            float consumeAmount = parameters.GaugeConsumeAmountOnSpawnTrap;
            float gaugeRemaining = shooter.BulletRemaining.RemainingInternal;
            // The trap needs the full cost available. With a cost of 30 and 25 remaining, nothing
            // is placed and the gauge is left as it is.
            if (consumeAmount <= gaugeRemaining)
            {
                trapSpawner.Spawn(transform.position, transform.rotation);

                // The cost is paid by adding a negative amount to the shooter's remaining bullets.
                shooter.BulletRemaining.AddRemaining(-parameters.GaugeConsumeAmountOnSpawnTrap);
                return true;
            }
            return false;
        }

        private void OnDestroy()
        {
            disposables.Dispose();
        }
    }
}
