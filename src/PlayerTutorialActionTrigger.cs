/*
 * Turns player actions into tutorial notifications. In Start it subscribes to the ice shooter,
 * kick, aim, drill kick and ball-riding signals, and calls trigger.Notify with the matching
 * TutorialActionType. Each subscription ends when this component is destroyed. No subscription
 * stops after its first notification, so every type can be reported more than once.
 */
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    public class PlayerTutorialActionTrigger : MonoBehaviour
    {
        [SerializeField]
        private PlayerIceShooter iceShooter;

        [SerializeField]
        private PlayerKickAction kickAction;

        [SerializeField]
        private PlayerKickableFocus kickableFocus;

        [SerializeField]
        private PlayerAim playerAim;

        [SerializeField]
        private PlayerDrillKick drillKickAction;

        [SerializeField]
        private PlayerWrapper playerWrapper;

        [Inject]
        private IIngameTutorialActionEventTrigger trigger;

        [Inject]
        private IPlayerCondition condition;

        [Inject]
        private ISnowBallList snowBallList;

        private void Start()
        {
            iceShooter.OnShot
                .TakeUntilDestroy(this)
                .Subscribe(_ =>
                {
                    trigger.Notify(TutorialActionType.IceShot);
                });

            // Polls every frame instead of reacting to an event. While this player is leader and
            // at least one snowball exists, it notifies CreateBall once per frame, not once per
            // ball.
            this.UpdateAsObservable()
                .TakeUntilDestroy(this)
                .Where(_ => condition.IsLeader)
                .Where(_ => 0 < snowBallList.BallList.Count)
                .Subscribe(_ =>
                {
                    trigger.Notify(TutorialActionType.CreateBall);
                });

            // Counts only area kicks, and only when a kickable target is focused at the moment the
            // kick event arrives.
            kickAction.OnKicked
                .TakeUntilDestroy(this)
                .Where(kickType => kickType == PlayerKickAction.KickType.AreaKick)
                .Where(_ => kickableFocus.CurrentKickable != null)
                .Subscribe(_ =>
                {
                    trigger.Notify(TutorialActionType.Kick);
                });

            playerAim.OnAimStarted
                .TakeUntilDestroy(this)
                .Subscribe(_ =>
                {
                    trigger.Notify(TutorialActionType.Lift);
                });

            // Shares the OnKicked stream with the area-kick subscription above but filters for
            // upper kicks, so one kick event never reports both types.
            kickAction.OnKicked
                .TakeUntilDestroy(this)
                .Where(kickType => kickType == PlayerKickAction.KickType.UpperKick)
                .Subscribe(_ =>
                {
                    trigger.Notify(TutorialActionType.UpperKick);
                });

            drillKickAction.OnKicked
                .TakeUntilDestroy(this)
                .Subscribe(_ =>
                {
                    trigger.Notify(TutorialActionType.DrillKick);
                });

            // Watches IsPlayable each frame and notifies Rolling each time the value turns true,
            // so each new playable ride is reported.
            this.ObserveEveryValueChanged(x => x.playerWrapper.IsPlayable)
                .TakeUntilDestroy(this)
                .DistinctUntilChanged()
                .Where(value => value == true)
                .Subscribe(_ =>
                {
                    trigger.Notify(TutorialActionType.Rolling);
                });
        }
    }
}
