/*
 * Shows or hides a loading screen by setting its canvas group fully opaque or transparent, and
 * exposes the attached view as the setter for what the screen displays.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;

namespace Gardador.SBW
{
    public class LoadingController : MonoBehaviour, ILoadingController
    {
        [SerializeField]
        private CanvasGroup canvasGroup;

        [SerializeField]
        private LoadingView loadingView;

        public bool IsActive => canvasGroup.alpha > 0;

        public ILoadingScreenSetter ScreenSetter => loadingView;

        public void Show()
        {
            canvasGroup.alpha = 1f;
        }

        public void Hide()
        {
            canvasGroup.alpha = 0f;
        }
    }
}
