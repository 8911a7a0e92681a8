/*
 * Shows an auto-save notice by making a canvas group fully opaque, then hides it after waitSeconds
 * of real time.
 */
using System;
using UniRx;
using UnityEngine;

namespace Gardador.SBW
{
    public class AutoSaveNoticeController : MonoBehaviour, IAutoSaveNoticeController
    {
        [SerializeField]
        private CanvasGroup canvasGroup;

        [SerializeField]
        private float waitSeconds = 1f;

        private readonly CompositeDisposable disposables = new();

        public bool IsActive => canvasGroup.alpha > 0;

        public void Show()
        {
            canvasGroup.alpha = 1f;

            // This scheduler ignores time scale, so the notice still hides while timeScale is 0.
            Observable.Timer(TimeSpan.FromSeconds(waitSeconds), Scheduler.MainThreadIgnoreTimeScale)
                .Subscribe(_ => Hide(true))            
                .AddTo(disposables);
        }

        public void Hide(bool force)
        {
            // Only a forced hide does anything, and it also disposes every pending timer, so no
            // earlier Show fires a hide later.
            if (force)
            {
                canvasGroup.alpha = 0f;
                disposables.Clear();
            }
        }
    }
}
