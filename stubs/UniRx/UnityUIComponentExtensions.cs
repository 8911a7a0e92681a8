// Working replacement for UniRx's UnityEngine.UI bridges: button clicks, scroll positions and UnityEvents as observables.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UniRx
{
    public static class UnityUIComponentExtensions
    {
        public static IObservable<Unit> AsObservable(this UnityEvent unityEvent)
        {
            return Observable.Create<Unit>(observer =>
            {
                UnityAction handler = () => observer.OnNext(Unit.Default);
                unityEvent.AddListener(handler);
                return Disposable.Create(() => unityEvent.RemoveListener(handler));
            });
        }

        public static IObservable<T> AsObservable<T>(this UnityEvent<T> unityEvent)
        {
            return Observable.Create<T>(observer =>
            {
                UnityAction<T> handler = observer.OnNext;
                unityEvent.AddListener(handler);
                return Disposable.Create(() => unityEvent.RemoveListener(handler));
            });
        }

        public static IObservable<Unit> OnClickAsObservable(this Button button) => button.onClick.AsObservable();

        // Publishes the current normalizedPosition on subscribe, then each change.
        public static IObservable<Vector2> OnValueChangedAsObservable(this ScrollRect scrollRect)
        {
            return Observable.Create<Vector2>(observer =>
            {
                observer.OnNext(scrollRect.normalizedPosition);
                return scrollRect.onValueChanged.AsObservable().Subscribe(observer);
            });
        }
    }
}
