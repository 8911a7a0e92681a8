/*
 * Adds NotifySuccess and NotifyResult beside the inherited success and result streams.
 */
namespace Gardador.SBW
{
    public interface IStageSuccessEventTrigger : IStageSuccessEvent
    {
        void NotifySuccess();
        void NotifyResult();
    }
}
