/*
 * Pairs one Request method with each inherited stream, so one object both raises and exposes spawn
 * requests.
 */
namespace Gardador.SBW
{

    public interface IPrizeSpawnEventTrigger : IPrizeSpawnEvent
    {
        void RequestSushi(PrizeSpawnRequest request);
        void RequestGiftbug(PrizeSpawnRequest request);
    }

}
