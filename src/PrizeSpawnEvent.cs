/*
 * Two request streams, one for sushi and one for giftbugs. Each is a Subject fed synchronously by
 * its Request method and read by PrizeSpawner. A request sent while no subscriber is attached is
 * lost.
 */
using System;
using UniRx;

namespace Gardador.SBW
{
    public class PrizeSpawnEvent : IPrizeSpawnEventTrigger, IPrizeSpawnEvent
    {
        private readonly Subject<PrizeSpawnRequest> onRequestSushi = new Subject<PrizeSpawnRequest>();
        public IObservable<PrizeSpawnRequest> OnRequestSushi => onRequestSushi;

        private readonly Subject<PrizeSpawnRequest> onRequestGiftbug = new Subject<PrizeSpawnRequest>();
        public IObservable<PrizeSpawnRequest> OnRequestGiftbug => onRequestGiftbug;

        public void RequestSushi(PrizeSpawnRequest request)
        {
            onRequestSushi.OnNext(request);
        }

        public void RequestGiftbug(PrizeSpawnRequest request)
        {
            onRequestGiftbug.OnNext(request);
        }
    }
}
