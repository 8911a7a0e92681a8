/*
 * Launches snowballs that touch the panel trigger. When an object tagged SnowBall enters and its
 * movement state is Playable or ForwardBrowOff, the ball is moved to the launch point and turned
 * to face the panel's forward direction. It is then accelerated for the set duration, flagged as
 * having hit an obstacle, and the acceleration sound plays.
 */
using System;
using UniRx;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    /// 上に乗ると雪玉を加速させる板
    /// </summary>
    public class AcccelPanel : MonoBehaviour
    {
        #region SerializeField
        /// <summary>
        /// 加速トリガー
        /// </summary>
        [SerializeField]
        private TriggerEventObserver panelTrigger;

        /// <summary>
        /// 発射地点
        /// </summary>
        [SerializeField]
        private Transform launchPoint;

        /// <summary>
        /// 雪玉の加速スピード
        /// </summary>
        [SerializeField, Header("雪玉の加速スピード")]
        private float accelSpeed = 50f;

        /// <summary>
        /// 加速持続時間
        /// </summary>
        [SerializeField, Header("加速持続時間")]
        private float duration = 1f;

        /// <summary>
        /// 加速移動SE
        /// </summary>
        [SerializeField, DarkTonic.MasterAudio.SoundGroup]
        private string accelSE = "";
        #endregion

        private void Start()
        {
            panelTrigger.OnEnter
            .TakeUntilDestroy(this) // 消滅後は無視
            .Where(other => other.gameObject.CompareTag("SnowBall"))
            .Subscribe(other => 
            {
                var snowBall = other.gameObject.GetComponent<SnowBall>();

                var condition = snowBall.Condition;
                // Snowballs in any other movement state roll over the panel with no effect.
                if (condition.MoveState == SnowBallMovementState.Playable || condition.MoveState == SnowBallMovementState.ForwardBrowOff)
                {
                    float radius = snowBall.Radius;
                    // Lifting the launch point by the ball's radius puts the ball's center one
                    // radius above it, so a ball of radius 0.5 launched from a point at y=0 is
                    // placed at y=0.5.
                    Vector3 launchPosition = launchPoint.position + Vector3.up * radius;
                    snowBall.Movement.MovePosition(launchPosition);

                    snowBall.Movement.ChangeDirection(transform.forward);

                    snowBall.Accelerator.Accel(accelSpeed, duration);

                    condition.SetIsHitObstacle(true);

                    DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget(accelSE);
                }
            });
        }
    }
}
