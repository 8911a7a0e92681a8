using System;
using Zenject;

namespace Gardador.SBW
{
    public class InGameStageSelectMapModel : StageSelectMapModel, IDisposable
    {
        [Inject] private IAreaSequenceEventTrigger areaSequenceEvent = null;

        /// <summary>
        /// Notifies the area trigger, then drops the reference so the trigger is not held after
        /// this single notification.
        /// </summary>
        protected override void FinishedAddtiveScenes()
        {
            areaSequenceEvent?.NotifyAreaFinished();
            areaSequenceEvent = null;
        }

        /// <summary>
        /// After a story movie the map loads once the stage's context, and its trigger with it,
        /// is gone: the trigger is dropped then too.
        /// </summary>
        public void Dispose()
        {
            areaSequenceEvent = null;
        }
    }
}
