/*
 * One Notify method for each of the five area moments named in IAreaSequenceEvent.
 */
namespace Gardador.SBW
{
    public interface IAreaSequenceEventTrigger
    {
        void NotifyAreaStarted();

        void NotifyAreaPlayable();

        void NotifyAreaFinished();

        void NotifyAreaMissionTrigger();

        void NotifyAreaOutroFinished();
    }
}
