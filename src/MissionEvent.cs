/*
 * Broadcasts mission starts and finishes. The trigger methods push the mission onto subjects that
 * listeners observe.
 */
using System;
using UniRx;

namespace Gardador.SBW
{
    /// <summary>
    /// ミッションの進行状況変化を監視するイベント
    /// </summary>
    public class MissionEvent : IMissionEventTrigger, IMissionEvent
    {
        public IObservable<MissionData> OnStarted => onStarted;

        public IObservable<MissionData> OnFinished => onFinished;

        public void NotifyStarted(MissionData mission)
        {
            // UniRx subjects call their subscribers synchronously, so listeners run before this
            // method returns.
            onStarted.OnNext(mission);
        }

        public void NotifyFinished(MissionData mission)
        {
            onFinished.OnNext(mission);
        }

        private readonly Subject<MissionData> onStarted = new();
        private readonly Subject<MissionData> onFinished = new();
    }
}
