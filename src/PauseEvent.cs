/*
 * Keeps one pause flag and acts only when it changes: the injected effecter pauses or resumes,
 * then subscribers get an event. Repeated enter or exit calls do nothing, so enter and exit events
 * always alternate.
 */
using System;
using UniRx;
using Zenject;

namespace Gardador.SBW
{
    public class PauseEvent :IPauseEventSetter
    {
        [Inject] IPauseEffecter pauseEffecter;

        readonly Subject<Unit> onPauseEnter = new Subject<Unit>();
        readonly Subject<Unit> onPauseExit = new Subject<Unit>();

        bool isPause;

        public IObservable<Unit> OnPauseEnter => onPauseEnter;
        public IObservable<Unit> OnPauseExit => onPauseExit;
        public bool IsPause => isPause;

        public void PauseEnter()
        {
            if (isPause)
            {
                return;
            }

            isPause = true;
            // The effecter runs before subscribers are notified, so observers already see the
            // paused state.
            pauseEffecter.Pause();
            onPauseEnter.OnNext(default);
        }

        public void PauseExit()
        {
            if (!isPause)
            {
                return;
            }

            isPause = false;
            pauseEffecter.Resume();
            onPauseExit.OnNext(default);
        }
    }
}
