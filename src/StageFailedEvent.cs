/*
 * Publishes two separate failure signals through Subjects: NotifyFailed when the stage is lost and
 * NotifyGameOver for the game-over step that follows it. Each call delivers synchronously to
 * current subscribers only, with no replay.
 */
using System;
using UniRx;

namespace Gardador.SBW
{
    /// <summary>
    /// ステージ失敗時のイベント発行
    /// </summary>
    public class StageFailedEvent : IStageFailedEventTrigger, IStageFailedEvent
    {
        readonly Subject<Unit> onFailedRecieved = new ();
        readonly Subject<Unit> onGameOverRecieved = new ();
    
        public IObservable<Unit> OnFailedRecieved => onFailedRecieved;
        public IObservable<Unit> OnGameOverRecieved => onGameOverRecieved;

        public void NotifyFailed()
        {
            onFailedRecieved.OnNext(Unit.Default);
        }

        public void NotifyGameOver()
        {
            onGameOverRecieved.OnNext(Unit.Default);
        }
    }
}
