/*
 * Moves this object's local position between its starting point and a point relativeDestinationY
 * above it, using one speed going out and another coming back. In Triggered mode it waits for the
 * switch, whose value picks the direction. In Timer mode it starts moving at once, and each
 * arrival starts an undo timer whose end reverses the direction, so the object shuttles back and
 * forth. A looping sound plays while the state is Moving, and Save/Load persist direction,
 * position, state and remaining undo time by object ID.
 */
using UnityEngine;
using UniRx;
using DarkTonic.MasterAudio;

namespace Gardador.SBW
{
    public class WaterLevel : MonoBehaviour, IAreaConditionSave
    {
        //挙動タイプ
        public enum ActionType
        {
            Triggered,
            Timer
        }

        //動く用の状態タイプ
        public enum MoveState
        {
            Standby,
            Moving
        }

        [SerializeField, Header("挙動タイプ")]
        ActionType actionType = ActionType.Triggered;

        [SerializeField, Header("上下の変位値")]
        float relativeDestinationY = 1.0f;

        [SerializeField, Header("元に戻るまでの時間")]
        float undoTime = 10.0f;

        [SerializeField, Header("変位速度(行き)")]
        float moveSpeedForward = 1.0f;

        [SerializeField, Header("変位速度（帰り）")]
        float moveSpeedBack = 10.0f;

        [SerializeField]
        SwitchGimmickTarget switchGimmickTarget = default;

        [SerializeField]
        UniqueObjectID uniqueObjectID = default;

        [SerializeField, SoundGroup]
        string movingSE = "";

        /// <summary>
        /// With the defaults (1 out, 10 back), rising 1 unit takes 1 s and returning takes 0.1 s.
        /// </summary>
        float MoveSpeed => isRewind ? moveSpeedBack : moveSpeedForward;

        InternalTimer undoTimer;
        MoveState state;
        Vector3 startPosition;
        //戻る動きをしているか
        bool isRewind;

        readonly ManuallySoundPlayer soundPlayer = new ManuallySoundPlayer();

        public void Save(AreaCondition areaCondition)
        {
            var id = uniqueObjectID.ID;
            if (!areaCondition.TryGetGimmickCondition(id, out var gimmickCondition))
            {
                gimmickCondition = new WaterLevelCondition();
                areaCondition.TryAddGimmickCondition(id, gimmickCondition);
            }

            var waterLevelConditon = gimmickCondition as WaterLevelCondition;
            waterLevelConditon.SetIsRewind(isRewind);
            waterLevelConditon.SetPosition(transform.localPosition);
            waterLevelConditon.SetMoveState(state);
            // Stores the timer's remaining seconds; Load restarts the timer only when this value
            // is above 0.
            waterLevelConditon.SetUndoSecondsRemaining(undoTimer.SecondsRemaining.Value);
        }

        public void Load(AreaCondition areaCondition)
        {
            var id = uniqueObjectID.ID;
            if (areaCondition.TryGetGimmickCondition(id, out var gimmickCondition))
            {
                var waterLevelConditon = gimmickCondition as WaterLevelCondition;
                state = waterLevelConditon.MoveState;
                isRewind = waterLevelConditon.IsRewind;
                transform.localPosition = waterLevelConditon.Position;
                if (waterLevelConditon.IsUndoTimerActive)
                {
                    undoTimer.Start(waterLevelConditon.UndoSecondsRemaining);
                }
            }
        }

        private void Awake()
        {
            // The start point is captured in Awake, before Update first moves the object, and both
            // destinations are measured from it.
            startPosition = transform.localPosition;
            undoTimer = new InternalTimer(this);
        }

        // Start is called before the first frame update
        void Start()
        {
            undoTimer.OnFinished.TakeUntilDestroy(this)
                .Subscribe(_ =>
                {
                    // Each timer end flips the direction: after rising, the next move goes back to
                    // the start, and after returning, the next move goes up again.
                    isRewind = !isRewind;
                    state = MoveState.Moving;
                });

            switchGimmickTarget.OnTriggered
                .TakeUntilDestroy(this)
                .Subscribe(value =>
                {
                    // Switch on moves up, and switch off moves back to the start.
                    isRewind = !value;
                    state = MoveState.Moving;
                });

            // State is polled every frame, and only a change between Moving and Standby reaches
            // the sound player, so the sound starts or fades once per transition.
            this.ObserveEveryValueChanged(x => x.state)
                .TakeUntilDestroy(this)
                .DistinctUntilChanged()
                .Subscribe(s =>
                {
                    if (s == MoveState.Moving)
                    {
                        soundPlayer.Play(movingSE);
                    }
                    else
                    {
                        soundPlayer.FadeOut();
                    }
                });
            ExecuteStartAction();
        }

        // Update is called once per frame
        void Update()
        {
            //止まってる
            if (state == MoveState.Standby)
            {
                return;
            }

            //目標位置をいい感じに補間移動させる
            Vector3 vDestination = GetDestination();
            // Example with speed 1 and a 0.02 s frame: the step is 0.02; with 0.015 left the
            // arrival check snaps to the destination, and with 0.5 left the object moves 0.02
            // closer.
            float moveAmount = MoveSpeed * Time.deltaTime;
            // Holds the remaining offset from the current local position to the destination.
            Vector3 newPosition = vDestination - transform.localPosition;

            //変位したら到着処理
            if (IsReachDestination(newPosition, moveAmount))
            {
                transform.localPosition = vDestination;
                state = MoveState.Standby;

                ExecuteReachAction();
            }
            //進む
            else
            {
                transform.localPosition += newPosition.normalized * moveAmount;
            }
        }

        private void OnDestroy()
        {
            soundPlayer.FadeOut();
        }

        /// <summary>
        /// 初期化時の挙動
        /// </summary>
        void ExecuteStartAction()
        {
            switch (actionType)
            {
                case ActionType.Triggered:
                    state = MoveState.Standby;
                    break;
                case ActionType.Timer:
                    state = MoveState.Moving;
                    break;
            }
        }

        /// <summary>
        /// Triggered mode does nothing on arrival and waits for the next switch event; Timer mode
        /// starts the undo countdown.
        /// </summary>
        void ExecuteReachAction()
        {
            switch (actionType)
            {
                case ActionType.Triggered:
                    break;
                case ActionType.Timer:
                    undoTimer.Start(undoTime);
                    break;
            }
        }

        //目的地到着判定
        bool IsReachDestination(Vector3 vDestination, float moveAmount)
        {
            // Compares squared lengths, so no square root is needed; vDestination here receives
            // the remaining offset.
            return vDestination.sqrMagnitude <= Mathf.Pow(moveAmount, 2);
        }

        //目的地算出
        Vector3 GetDestination()
        {
            return isRewind
            ? startPosition
            : startPosition + Vector3.up * relativeDestinationY;
        }
        /// <summary>
        /// Outside play mode Awake has not stored startPosition, so the current local position
        /// serves as the start point.
        /// </summary>
        void OnDrawGizmos()
        {
            var defColor = Gizmos.color;
            Gizmos.color = Color.red;

            //始点・終点
            var arrivalPoint = Application.isPlaying
                ? startPosition
                : transform.localPosition;
            var arrivalPoint3d = transform.TransformDirection(arrivalPoint);
            var destination3d = transform.TransformDirection(transform.localPosition + Vector3.up * relativeDestinationY);
            float gizmoSize = 0.25f;
            Gizmos.DrawSphere(arrivalPoint3d, gizmoSize);
            Gizmos.DrawSphere(destination3d, gizmoSize);

            //始点~終点
            Gizmos.color = Color.green;
            Gizmos.DrawLine(arrivalPoint3d, destination3d);
            Gizmos.color = defColor;
        }
    }
}
