/*
 * Publishes two stage-clear signals through Subjects: NotifySuccess when the stage is cleared and
 * NotifyResult when the clear presentation reaches its result point. Delivery is synchronous to
 * current subscribers only, with no replay.
 */
using System;
using UniRx;

namespace Gardador.SBW
{
    /// <summary>
    /// ステージクリア完了時のイベント発行
    /// </summary>
    public class StageSuccessEvent : IStageSuccessEventTrigger, IStageSuccessEvent
    {
        readonly Subject<Unit> onSuccessRecieved = new ();
        readonly Subject<Unit> onResultRecieved = new ();

        public IObservable<Unit> OnSuccessRecieved => onSuccessRecieved;
        public IObservable<Unit> OnResultRecieved => onResultRecieved;

        public void NotifySuccess()
        {
            onSuccessRecieved.OnNext(Unit.Default);
        }

        public void NotifyResult()
        {
            onResultRecieved.OnNext(Unit.Default);
        }
    }
}
