/*
 * Streams for an area's moments: started, playable, finished, mission triggered and outro
 * finished, each carrying only a Unit signal.
 */
using System;
using UniRx;

namespace Gardador.SBW
{
    public interface IAreaSequenceEvent
    {
        IObservable<Unit> OnAreaStarted { get; }

        IObservable<Unit> OnAreaPlayable { get; }

        IObservable<Unit> OnAreaFinished { get; }

        IObservable<Unit> OnAreaMissionTriggered { get; }

        IObservable<Unit> OnAreaOutroFinished { get; }
    }
}
