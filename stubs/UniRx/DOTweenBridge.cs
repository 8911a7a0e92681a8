// Working replacement for the UniRx bridge of DOTween tweens: OnCompleteAsObservable publishes once when the tween completes (or is killed).
using System;
using DG.Tweening;

namespace UniRx
{
    public static class DOTweenObservableExtensions
    {
        public static IObservable<Unit> OnCompleteAsObservable(this Tween tween, bool completeWhenKill = false)
        {
            Subject<Unit> subject = new Subject<Unit>();
            bool published = false;
            void Publish()
            {
                if (published)
                {
                    return;
                }
                published = true;
                subject.OnNext(Unit.Default);
                subject.OnCompleted();
            }
            tween.onComplete += Publish;
            if (completeWhenKill)
            {
                tween.onKill += Publish;
            }
            return subject;
        }
    }
}
