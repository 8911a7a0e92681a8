// Working replacement for the UniRx bridge of DOTween tweens: OnCompleteAsObservable publishes once when the tween completes.
using System;
using DG.Tweening;

namespace UniRx
{
    public static class DOTweenObservableExtensions
    {
        // With completeWhenKill, a tween killed before it completes ends the stream without a value.
        public static IObservable<Unit> OnCompleteAsObservable(this Tween tween, bool completeWhenKill = false)
        {
            Subject<Unit> subject = new Subject<Unit>();
            tween.onComplete += () =>
            {
                subject.OnNext(Unit.Default);
                subject.OnCompleted();
            };
            if (completeWhenKill)
            {
                tween.onKill += subject.OnCompleted;
            }
            return subject;
        }
    }
}
