/*
 * Extends the stage start event with Notify; pure listeners can take the narrower base interface.
 */
namespace Gardador.SBW
{
    public interface IStageStartEventTrigger : IStageStartEvent
    {
        void Notify();
    }
}
