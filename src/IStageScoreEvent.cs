/*
 * Streams score item pickups as GetScoreItemContents values.
 */
using System;

namespace Gardador.SBW
{
    public interface IStageScoreEvent
    {
        IObservable<GetScoreItemContents> OnGetScoreItem { get; }
    }
}
