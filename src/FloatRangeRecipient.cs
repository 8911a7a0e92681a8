using System;
using UnityEngine;
using UnityEngine.Playables;
using UniRx;

namespace Gardador.SBW
{
    /// <summary>
    /// Binding target for the float range track. It stores the latest mixed value and raises enter
    /// and exit events when the mixer's playing flag changes.
    /// </summary>
    public class FloatRangeRecipient : MonoBehaviour
    {
        private float currentValue;

        private bool playingClip;

        private Subject<Unit> onClipEnter = new Subject<Unit>();
        private Subject<Unit> onClipExit = new Subject<Unit>();

        public float CurrentValue { get { return currentValue; } }
        public IObservable<Unit> OnClipEnter() { return onClipEnter; }
        public IObservable<Unit> OnClipExit() { return onClipExit; }

        public bool IsPlayingClip()
        {
            return playingClip;
        }

        public void UpdateFromTimeLineBehaviour(float currentValue, bool playingClip)
        {
            this.currentValue = currentValue;

            // Events fire only on a change. False to true raises OnClipEnter, true to false raises
            // OnClipExit, and repeated equal flags raise nothing. The flag starts false, so a
            // first update with false is silent.
            if(this.playingClip != playingClip)
            {
                if(playingClip)
                {
                    onClipEnter.OnNext(Unit.Default);
                }
                else
                {
                    onClipExit.OnNext(Unit.Default);
                }
            }

            this.playingClip = playingClip;
        }

        /// <summary>
        /// Both subjects are disposed with the component.
        /// </summary>
        private void OnDestroy()
        {
            onClipEnter.Dispose();
            onClipExit.Dispose();
        }
    }
}
