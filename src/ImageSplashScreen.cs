/*
 * Shows a logo image between the screen service's fade-in and fade-out and hides it again
 * afterwards. The logo is enabled only while ShowAsync runs.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;
using Zenject;

namespace Gardador.SBW
{
    public class ImageSplashScreen : SplashScreen
    {
        [SerializeField] float fadeDuration = 0.5f;
        [SerializeField] float showDuration = 1f;
        [SerializeField] Image logo;

        [Inject] private IScreenService screenService;

        public override async UniTask ShowAsync()
        {
            logo.enabled = true;
            await screenService.Fade.FadeInAsync(fadeDuration);
            // The logo stays up for showDuration seconds (1 s by default) between the two fades.
            await UniTask.Delay(TimeSpan.FromSeconds(showDuration));
            await screenService.Fade.FadeOutAsync(fadeDuration);
            logo.enabled = false;
        }

        void Awake()
        {
            // Hides the logo from the start, so it appears only once ShowAsync runs.
            logo.enabled = false;
        }
    }
}
