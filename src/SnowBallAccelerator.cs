/*
 * Speeds the ball up for a set time and then eases it back. Accel overrides the movement speed and
 * starts a timer, Update lerps the speed each frame, and when the timer finishes the speed
 * recorded before acceleration is restored.
 */
using UnityEngine;
using UniRx;

namespace Gardador.SBW
{
    /// <summary>
    /// ボールの加速を扱うクラス
    /// </summary>
    public class SnowBallAccelerator : MonoBehaviour
    {
        [SerializeField] private SnowBallMovement movement;

        [SerializeField] private SnowBallConditionContainer conditionContainer;
        private SnowBallCondition Condition => conditionContainer.Condition;

        private InternalTimer timer;

        private float duration;
        private float accelSpeed;
        private float originalSpeed;

        /// <summary>
        /// ボールを一定時間加速させる
        /// </summary>
        public void Accel(float accelSpeed, float duration)
        {
            // Only the first call in a run records the pre-boost speed, so overlapping calls still
            // restore the original one.
            if (!Condition.IsOnAccelerate)
            {
                originalSpeed = movement.Velocity.magnitude;
            }

            this.accelSpeed = accelSpeed;
            this.duration = duration;

            movement.SetOverwriteMoveSpeed(accelSpeed);
            timer.Start(duration);
            Condition.SetIsOnAccelerate(true);
        }

        private void Awake()
        {
            timer = new InternalTimer(this);
        }

        private void Start()
        {
            timer.OnFinished
                .TakeUntilDestroy(this)
                .Where(_ => Condition.IsOnAccelerate)
                .Subscribe(_ =>
                {
                    movement.SetOverwriteMoveSpeed(originalSpeed);
                    Condition.SetIsOnAccelerate(false);
                });
        }

        private void Update()
        {
            if (!timer.IsActive) return;

            var percentage = timer.SecondsRemaining.Value / duration;
            // The ratio falls from 1 to 0, so the speed falls from accelSpeed to originalSpeed.
            // With original 4, boost 12, duration 2 and 0.5 s left, the ratio is 0.25 and the
            // speed is 4 + 0.25 x 8 = 6.
            var currentSpeed = Mathf.Lerp(originalSpeed, accelSpeed, percentage);
            movement.SetOverwriteMoveSpeed(currentSpeed);
        }
    }
}
