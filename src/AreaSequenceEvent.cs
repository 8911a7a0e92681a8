/*
 * Relays area lifecycle signals. One side calls the Notify methods and the other subscribes to the
 * matching observables, each backed by its own UniRx subject. Notifications carry only Unit. Plain
 * subjects keep no last value, so they reach only observers subscribed at that moment. Dispose
 * ends all five subjects together.
 */
using System;
using UniRx;

namespace Gardador.SBW
{
    /// <summary>
    /// マップのシーケンスに関するイベント
    /// </summary>
    public class AreaSequenceEvent : IAreaSequenceEventTrigger,
                                     IAreaSequenceEvent, IDisposable
    {
        /// <summary>
        /// The subjects are owned and disposed here, while consumers only get the IObservable
        /// views, so they can subscribe but cannot push values.
        /// </summary>
        private readonly Subject<Unit> onAreaOutroFinished = new();
        private readonly Subject<Unit> onAreaFinished = new();
        private readonly Subject<Unit> onAreaStarted = new();
        private readonly Subject<Unit> onAreaPlayable = new();
        private readonly Subject<Unit> onAreaMissionTriggered = new();
        public IObservable<Unit> OnAreaOutroFinished => onAreaOutroFinished;
        public IObservable<Unit> OnAreaFinished => onAreaFinished;
        public IObservable<Unit> OnAreaStarted => onAreaStarted;
        public IObservable<Unit> OnAreaPlayable => onAreaPlayable;
        public IObservable<Unit> OnAreaMissionTriggered => onAreaMissionTriggered;

        public void NotifyAreaFinished()
        {
            onAreaFinished.OnNext(Unit.Default);
        }

        public void NotifyAreaStarted()
        {
            onAreaStarted.OnNext(Unit.Default);
        }

        public void NotifyAreaPlayable()
        {
            onAreaPlayable.OnNext(Unit.Default);
        }

        public void NotifyAreaMissionTrigger()
        {
            onAreaMissionTriggered.OnNext(Unit.Default);
        }

        public void NotifyAreaOutroFinished()
        {
            onAreaOutroFinished.OnNext(Unit.Default);
        }

        /// <summary>
        /// After this, calling any Notify method hits a disposed subject and throws, so notifying
        /// must stop first.
        /// </summary>
        public void Dispose()
        {
            this.onAreaOutroFinished.Dispose();
            this.onAreaFinished.Dispose();
            this.onAreaStarted.Dispose();
            this.onAreaPlayable.Dispose();
            this.onAreaMissionTriggered.Dispose();
        }
    }
}
