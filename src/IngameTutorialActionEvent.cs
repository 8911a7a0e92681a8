/*
 * Relays tutorial actions: Notify pushes the action synchronously to whoever currently subscribes
 * to OnTriggered, through one Subject with no replay, so later subscribers miss earlier actions.
 */
using System;
using UniRx;

namespace Gardador.SBW
{
    /// <summary>
    /// チュートリアルのイベント
    /// </summary>
    public class IngameTutorialActionEvent : IIngameTutorialActionEventTrigger, IIngameTutorialActionEvent
    {
        private readonly Subject<TutorialActionType> onTriggered = new();
        public IObservable<TutorialActionType> OnTriggered => onTriggered;

        public void Notify(TutorialActionType action)
        {
            onTriggered.OnNext(action);
        }
    }
}
