using Zenject;

namespace Gardador.SBW
{
    public class InGameStageSelectMapModel : StageSelectMapModel
    {
        [Inject] private IAreaSequenceEventTrigger areaSequenceEvent = null;

        /// <summary>
        /// Notifies the area trigger, then drops the reference so the trigger is not held after
        /// this single notification.
        /// </summary>
        protected override void FinishedAddtiveScenes()
        {
            areaSequenceEvent.NotifyAreaFinished();
            areaSequenceEvent = null;
        }
    }
}
