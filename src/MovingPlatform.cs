/*
 * Moves a platform back and forth between two points set relative to its starting transform,
 * taking moveDuration per leg shaped by moveCurve and waiting standbyDuration at each end. A
 * switch toggles whether it may move, and that flag is saved to and loaded from the area condition
 * under the object's ID. Each step is skipped entirely while the flag is off or while something
 * presses on the underside during a move, which also stops riding players from being carried.
 */
using UnityEngine;
using UniRx;
using DarkTonic.MasterAudio;

namespace Gardador.SBW
{
    public class MovingPlatform : PlatformGimmick, IAreaConditionSave
    {
        public enum MoveState
        {
            Standby,
            Moving
        }

        [SerializeField]
        private TriggerEventObserver bottomTriggerEvent;
        [SerializeField]
        private SwitchGimmickTarget switchGimmickTarget;

        [SerializeField]
        private Vector3 relativeStartPosition;
        [SerializeField]
        private Vector3 relativeFinishPosition;

        [SerializeField]
        [Header("移動時間")]
        private float moveDuration = 1.0f;
        [SerializeField]
        [Header("待機時間")]
        private float standbyDuration = 1.0f;

        [SerializeField]
        [Header("移動カーブ")]
        private AnimationCurve moveCurve;

        [SerializeField]
        [Header("最初から移動するか[スイッチ用の設定]")]
        private bool isMovableOnStart;

        [SerializeField]
        private UniqueObjectID uniqueObjectID;

        [SerializeField]
        [SoundGroup]
        private string movementSE = "";

        private Vector3 startPosition;
        private Vector3 finishPosition;

        private int bottomTriggerDetectCount;

        private MoveState state;

        private float elapsedTime;

        private Vector3 startingPoint;
        private Vector3 destination;

        private ManuallySoundPlayer soundPlayer = new ManuallySoundPlayer();

        private bool isMovable;
        /// <summary>
        /// Paused when not allowed to move or when the underside reported contact since the last
        /// step.
        /// </summary>
        private bool IsPause => bottomTriggerDetectCount > 0 || isMovable == false;

        public void Save(AreaCondition areaCondition)
        {
            var id = uniqueObjectID.ID;

            // Creates and registers a condition entry the first time this platform is saved.
            if(areaCondition.TryGetGimmickCondition(id, out GimmickCondition gimmickCondition) == false)
            {
                gimmickCondition = new MovingPlatformCondition();
                areaCondition.TryAddGimmickCondition(id, gimmickCondition);
            }

            (gimmickCondition as MovingPlatformCondition).SetIsMovable(isMovable);
        }

        public void Load(AreaCondition areaCondition)
        {
            var id = uniqueObjectID.ID;

            // With no saved entry the current flag is left as it is.
            if(areaCondition.TryGetGimmickCondition(id, out GimmickCondition gimmickCondition))
            {
                var condition = gimmickCondition as MovingPlatformCondition;
                isMovable = condition.IsMovable;
            }
        }

        protected override void Start()
        {
            isMovable = isMovableOnStart;

            startPosition = transform.position + relativeStartPosition;

            finishPosition = transform.position + relativeFinishPosition;

            startingPoint = startPosition;
            destination = finishPosition;

            // The first leg runs from start to finish straight away, without the movement sound,
            // which starts on later legs.
            state = MoveState.Moving;

            switchGimmickTarget.OnTriggered
                .TakeUntilDestroy(this)
                .Subscribe(value =>
                {
                    // The switch value flips the start setting: with isMovableOnStart true, a true
                    // switch stops the platform and false lets it move.
                    isMovable = value ^ isMovableOnStart;
                });

            // プレイヤーが移動床の底面に乗った場合を通知する
            bottomTriggerEvent.OnStay
                .TakeUntilDestroy(this)
                .Where(_ => state == MoveState.Moving)
                .Where(other => other.gameObject.CompareTag("Player") || other.gameObject.CompareTag("SnowBall") || other.gameObject.CompareTag("Enemy"))
                .Subscribe(other =>
                {
                    // Counted only while moving; player, snowball and enemy contacts all pause the
                    // platform.
                    bottomTriggerDetectCount++;
                });

            base.Start();
        }

        protected override void FixedUpdate()
        {
            if(IsPause)
            {
                // Cleared on every paused step, so motion resumes one step after the underside
                // contact stops being reported; elapsedTime is not advanced meanwhile.
                bottomTriggerDetectCount = 0;
                return;
            }

            switch(state)
            {
                case MoveState.Standby:
                    if(elapsedTime >= standbyDuration)
                    {
                        // Reverses the leg so the platform returns along the same path.
                        SwapDestination();

                        elapsedTime = 0;
                        state = MoveState.Moving;

                        soundPlayer.Play(movementSE);
                    }
                    break;

                case MoveState.Moving:
                    // 移動位置を計算
                    var t = Mathf.Clamp(elapsedTime / moveDuration, 0, 1);

                    // Vector3.Lerp clamps the curve value, so overshooting curves still stop at
                    // the end points.
                    var value = moveCurve.Evaluate(t);

                    var next = Vector3.Lerp(startingPoint, destination, value);

                    // 移動処理
                    body.MovePosition(next);

                    // 待機時間に以降
                    if(elapsedTime >= moveDuration)
                    {
                        // The step reaching moveDuration has already moved to t = 1 above before
                        // switching to standby.
                        elapsedTime = 0;
                        state = MoveState.Standby;

                        // Sound fades out on arrival and restarts when the next leg begins.
                        soundPlayer.FadeOut();
                    }
                    break;
            }

            elapsedTime += Time.fixedDeltaTime;

            base.FixedUpdate();
        }

        private void OnDestroy()
        {
            // Stops the movement sound through a fade if the platform is destroyed while moving.
            soundPlayer.FadeOut();
        }

        private void SwapDestination()
        {
            var newStartingPoint = destination;
            var newDestination = startingPoint;

            destination = newDestination;
            startingPoint = newStartingPoint;
        }

        private void OnDrawGizmos()
        {
            // Previews the path from the current transform in edit mode and uses the captured
            // positions in play mode, since the transform moves.
            var fromPosition = transform.position + relativeStartPosition;

            var toPosition = transform.position + relativeFinishPosition;

            if(Application.isPlaying)
            {
                fromPosition = startPosition;

                toPosition = finishPosition;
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
            Gizmos.color = preColor;
        }
    }
}
