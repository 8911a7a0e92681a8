/*
 * Event hub for in-game tutorials: Show pushes a tutorial name to subscribers, and two reactive
 * flags record whether the screen is covered and whether a tutorial is scheduled for when the area
 * becomes playable.
 */
using System;
using Zenject;
using UniRx;
using Cysharp.Threading.Tasks;

namespace Gardador.SBW
{
    public class InGameTutorialEvent : IInGameTutorialEventTrigger, IInGameTutorialEvent
    {
        /// <summary>
        /// A plain Subject keeps no history, so only subscribers present when Show is called
        /// receive the name.
        /// </summary>
        private readonly Subject<string> onRecieved = new Subject<string>();
        public IObservable<string> OnRecieved => onRecieved;

        /// <summary>
        /// ReactiveProperty gives new subscribers the current value and, by default, does not
        /// notify when set to the value it already holds.
        /// </summary>
        private ReactiveProperty<bool> isScreenCovered = new ReactiveProperty<bool>(false);
        public IReadOnlyReactiveProperty<bool> IsScreenCovered => isScreenCovered;

        private ReactiveProperty<bool> isScheduledOnAreaPlayable = new ReactiveProperty<bool>(false);
        public IReadOnlyReactiveProperty<bool> IsScheduledOnAreaPlayable => isScheduledOnAreaPlayable;
        public void Show(string tutorialName)
        {
            onRecieved.OnNext(tutorialName);
        }

        public void ScreenCovered(bool isCover)
        {
            isScreenCovered.Value = isCover;
        }

        public void ScheduledOnAreaPlayable(bool isSchedule)
        {
            isScheduledOnAreaPlayable.Value = isSchedule;
        }
    }
}
