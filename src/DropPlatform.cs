/*
 * Runs a falling platform as a five-state machine stepped in FixedUpdate: a Player or SnowBall on
 * top while idle starts shaking, after dropWaitTime it drops to startPosition +
 * relativeDropPosition, waits riseWaitTime, rises back and idles again. Each Start method for a
 * state sets the state, plays its clip and zeroes elapsedTime, which FixedUpdate then advances.
 * Movement goes through the rigidbody, and the base class carries riding players on each unpaused
 * step. While dropping, contact with the underside pauses the step, so the platform stops instead
 * of pushing through.
 */
using UnityEngine;
using UniRx;
using Animancer;
using DarkTonic.MasterAudio;

namespace Gardador.SBW
{
    public class DropPlatform : PlatformGimmick
    {
        public enum MoveState
        {
            Standby,
            Shaking,
            Dropping,
            WaitRising,
            Rising
        }

        [SerializeField]
        private TriggerEventObserver bottomTriggerEvent;
        [SerializeField]
        private AnimancerComponent animancer;

        [SerializeField]
        private AnimationClip idleClip;
        [SerializeField]
        private AnimationClip shakeClip;

        [SerializeField]
        private Vector3 relativeDropPosition;

        [SerializeField]
        [Header("揺れ始めから落下開始までの時間")]
        private float dropWaitTime;
        [SerializeField]
        [Header("落下速度")]
        private float dropSpeed;
        [SerializeField]
        [Header("落下カーブ")]
        private AnimationCurve dropCurve;

        [SerializeField]
        [Header("上昇までの待機時間")]
        private float riseWaitTime;
        [SerializeField]
        [Header("上昇速度")]
        private float riseSpeed;
        [SerializeField]
        [Header("上昇カーブ")]
        private AnimationCurve riseCurve;

        [SerializeField]
        [SoundGroup]
        private string dropSE = "";

        private Vector3 startPosition;

        /// <summary>
        /// Incremented by underside OnStay reports during a drop and cleared by the next
        /// FixedUpdate, which then skips that step.
        /// </summary>
        private int bottomTriggerDetectCount;

        private MoveState state;

        private float elapsedTime;

        /// <summary>
        /// Durations are inverse speeds, so dropSpeed 0.5 gives a 2 second drop; zero makes the
        /// duration infinite, so the phase never ends.
        /// </summary>
        private float DropDuration => 1 / dropSpeed;

        private float RiseDuration => 1 / riseSpeed;

        protected override void Start()
        {
            // Captured once, so all later drop and rise positions are relative to where the
            // platform starts.
            startPosition = transform.position;
            StartStandby();

            // プレイヤーが落下ギミックの天井部分に乗った場合を通知する
            topTriggerEvent.OnStay
                .TakeUntilDestroy(this)
                .Where(_ => state == MoveState.Standby)        
                .Where(other => other.gameObject.CompareTag("Player") || other.gameObject.CompareTag("SnowBall"))
                .Subscribe(other =>
                {
                    // Reports only count in Standby, so pressure during later states does not
                    // restart the cycle.
                    StartShaking();
                });

            // プレイヤーが落下ギミックの底面に触れた場合を通知する
            bottomTriggerEvent.OnStay
                .TakeUntilDestroy(this)
                .Where(_ => state == MoveState.Dropping)     
                .Where(other => other.gameObject.CompareTag("Player") || other.gameObject.CompareTag("SnowBall"))
                .Subscribe(other =>
                {
                    bottomTriggerDetectCount++;
                });

            // base.Start adds the rider tracking on the same top trigger.
            base.Start();
        }

        protected override void FixedUpdate()
        {
            // A paused step returns before advancing elapsedTime and before base.FixedUpdate, so
            // the drop resumes from the same point and riders are not carried that step.
            if(bottomTriggerDetectCount > 0)
            {
                bottomTriggerDetectCount = 0;
                return;
            }

            switch(state)
            {
                case MoveState.Standby:

                    break;

                case MoveState.Shaking:
                    if(elapsedTime >= dropWaitTime)
                    {
                        StartDropping();
                    }
                    break;

                // Moving first and then testing lets the last step evaluate t at 1; with
                // DropDuration 1, the step where elapsedTime reaches 1 places the platform at its
                // end before switching.
                case MoveState.Dropping:
                    UpdateDropping();
                    if(elapsedTime >= DropDuration)
                    {
                        StartWaitRising();
                    }
                    break;

                case MoveState.WaitRising:
                    if(elapsedTime >= riseWaitTime)
                    {
                        StartRising();
                    }
                    break;

                case MoveState.Rising:
                    UpdateRising();
                    if(elapsedTime >= RiseDuration)
                    {
                        StartStandby();
                    }
                    break;
            }

            // Added after the switch, so a phase entered this step has already advanced one
            // fixedDeltaTime by the next step.
            elapsedTime += Time.fixedDeltaTime;

            base.FixedUpdate();
        }

        private void StartStandby()
        {
            state = MoveState.Standby;
            animancer.Play(idleClip);
            elapsedTime = 0;
        }

        private void StartShaking()
        {
            state = MoveState.Shaking;
            animancer.Play(shakeClip);
            elapsedTime = 0;
        }

        private void StartDropping()
        {
            state = MoveState.Dropping;
            animancer.Play(idleClip);
            elapsedTime = 0;

            // One-shot sound at the moment the drop begins.
            MasterAudio.PlaySoundAndForget(dropSE);
        }

        private void UpdateDropping()
        {
            // 落下位置を計算
            var t = Mathf.Clamp(elapsedTime / DropDuration, 0, 1);

            var value = dropCurve.Evaluate(t);

            var dropPosition = startPosition + relativeDropPosition;

            // Vector3.Lerp clamps its factor, so curve values outside 0 to 1 stop at the end
            // points.
            var next = Vector3.Lerp(startPosition, dropPosition, value);

            // 移動処理
            body.MovePosition(next);
        }

        private void StartWaitRising()
        {
            state = MoveState.WaitRising;
            animancer.Play(idleClip);
            elapsedTime = 0;
        }

        private void StartRising()
        {
            state = MoveState.Rising;
            animancer.Play(idleClip);
            elapsedTime = 0;
        }

        private void UpdateRising()
        {
            // 上昇位置を計算
            var t = Mathf.Clamp(elapsedTime / RiseDuration, 0, 1);

            var value = riseCurve.Evaluate(t);

            // Mirror of the drop: interpolates from the dropped position back to startPosition.
            var next = Vector3.Lerp(startPosition + relativeDropPosition, startPosition, value);

            // 移動処理
            body.MovePosition(next);
        }
        
        private void OnDrawGizmos() 
        {
            // Outside play mode the path is previewed from the current transform; in play mode the
            // captured start is used because the transform moves.
            var fromPosition = transform.position;

            var toPosition = transform.position + relativeDropPosition;

            if(Application.isPlaying) 
            {
                fromPosition = startPosition;

                toPosition = startPosition + relativeDropPosition;
            }

            var sphereRadius = 0.25f;

            var rClock = Color.green;

            var rCounter = Color.red;

            // 色設定用に保持
            var preColor = Gizmos.color;

            Gizmos.color = rCounter;

            // fromPositionに球体を表示
            Gizmos.DrawSphere(fromPosition, sphereRadius);

            // toPositionに球体を表示
            Gizmos.DrawSphere(toPosition, sphereRadius);

            Gizmos.color = rClock;

            // 間に直線を引く
            Gizmos.DrawLine(fromPosition, toPosition);
            // Restores the gizmo color so later gizmo drawing is unaffected.
            Gizmos.color = preColor;
        }
    }
}
