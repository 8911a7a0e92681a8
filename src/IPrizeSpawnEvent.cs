/*
 * Publishes sushi and Giftbug spawn requests as two separate UniRx observable streams of
 * PrizeSpawnRequest.
 */
using System;
using UniRx;

namespace Gardador.SBW
{

    public interface IPrizeSpawnEvent
    {
        IObservable<PrizeSpawnRequest> OnRequestSushi { get; }
        IObservable<PrizeSpawnRequest> OnRequestGiftbug { get; }
    }

}
