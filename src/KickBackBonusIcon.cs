/*
 * Plays a single animation clip and reports its end through OnFinished so that a pool can take the
 * icon back. Its localized text is set beforehand with SetEntry.
 */
namespace Gardador.SBW
{
    using System;
    using Animancer;
    using UniRx;
    using UnityEngine;

    public class KickBackBonusIcon : MonoBehaviour
    {
        [SerializeField]
        private LocalizeString localizeString;

        [SerializeField]
        private AnimancerComponent animancer;

        [SerializeField]
        private AnimationClip animationClip;

        private readonly CompositeDisposable disposable = new CompositeDisposable();

        private readonly Subject<Unit> onFinished = new Subject<Unit>();

        public IObservable<Unit> OnFinished => this.onFinished;

        public void Play()
        {
            // Dropping the previous subscription means a replay started mid-animation doesn't
            // raise OnFinished for the earlier playback.
            this.disposable.Clear();

            this.animancer.PlayAsObservable(this.animationClip)
                .Subscribe(_ => this.onFinished.OnNext(Unit.Default))
                .AddTo(this.disposable);
        }

        public void SetEntry(string entryKey, System.Collections.Generic.Dictionary<string, object> localVariables)
        {
            this.localizeString.SetEntry(entryKey, localVariables);
        }

        private void OnDestroy()
        {
            // Both are released on destroy, ending any pending playback notification and
            // completing the subject.
            this.disposable.Dispose();
            this.onFinished.Dispose();
        }
    }
}
