/*
 * Adds the two notify calls that match the failure and game-over streams.
 */
using UniRx;

namespace Gardador.SBW
{
    public interface IStageFailedEventTrigger : IStageFailedEvent
    {
        void NotifyFailed();
        void NotifyGameOver();
    }

}
