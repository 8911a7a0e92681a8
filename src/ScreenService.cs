/*
 * Gathers the screen controllers wired in the Inspector (fade, iris, loading screen and auto-save
 * notice) and hands them out through their interfaces, so other code reaches all of them through
 * one injected service.
 */
namespace Gardador.SBW
{
    /// <summary>
    /// 画面周りを担当するサービス
    /// </summary>
    public class ScreenService : UnityEngine.MonoBehaviour, IScreenService
    {
        [UnityEngine.SerializeField]
        private FadeController fadeController;

        [UnityEngine.SerializeField]
        private IrisShotController irisShotController;

        [UnityEngine.SerializeField]
        private LoadingController loadingController;

        [UnityEngine.SerializeField]
        private AutoSaveNoticeController autoSaveNoticeController;

        public IFadeController Fade => fadeController;
        public IIrisShotController IrisShot => irisShotController;
        public ILoadingController Loading => loadingController;
        public IAutoSaveNoticeController AutoSaveNotice => autoSaveNoticeController;
    }
}
