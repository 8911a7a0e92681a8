/*
 * Publishes whether the application is in the background as a reactive flag that starts false.
 * Once Initialize subscribes, the flag is set to the inverse of the application focus stream.
 * Dispose ends that subscription.
 */
using System;
using UniRx;
using Zenject;

namespace Gardador.SBW
{
    public class BackgroundExecutionDetector : IBackgroundExecutionDetector, IInitializable, IDisposable
    {
        /// <summary> バックグランドかどうか </summary>
        public IReadOnlyReactiveProperty<bool> IsOnBackGround => isOnBackGround;
        private readonly CompositeDisposable disposables = new CompositeDisposable();
        private readonly ReactiveProperty<bool> isOnBackGround = new ReactiveProperty<bool>(false);

        public void Initialize()
        {
            Observable.OnApplicationFocusAsObservable()
                .Subscribe(isFocused => isOnBackGround.Value = !isFocused)
                .AddTo(disposables);
        }

        public void Dispose()
        {
            disposables.Dispose();
        }
    }
}
