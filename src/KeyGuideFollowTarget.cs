/*
 * Moves a key guide over a target transform and fades it in and out. Show and Hide tween the
 * CanvasGroup alpha, and an Update subscription started in Start copies the target's position into
 * root-canvas space only while a target is set and the alpha is above zero.
 */
using DG.Tweening;
using UnityEngine;
using UniRx;
using UniRx.Triggers;

namespace Gardador.SBW {

    /// <summary>
    /// キーガイドをターゲットに合わせて動かします。
    /// </summary>
    public class KeyGuideFollowTarget : MonoBehaviour {
        [SerializeField]
        private CanvasGroup canvasGroup;
        [SerializeField]
        private KeyGuide keyGuide;
        [SerializeField]
        private float duration;

        public Transform Target { get; private set; }
        public bool IsVisible => canvasGroup.alpha > 0.0f;

        private Tweener tweener;

        /// <summary>
        /// ターゲット登録。
        /// </summary>
        /// <param name="target"></param>
        public void SetTarget(Transform target) {
            Target = target;
        }

        public void UpdateText(string entryKey) {
            this.keyGuide.UpdateText(entryKey);
        }

        public void SetPlayerInput(UnityEngine.InputSystem.PlayerInput playerInput) {
            this.keyGuide.keyGuidePlayerInput = playerInput;
            this.keyGuide.RefreshString();
        }

        public void Show() {
            SetAlpha(1.0f);
        }

        public void Hide() {
            SetAlpha(0.0f);
        }

        private void SetAlpha(float value) {
            tweener?.Kill();
            // The previous fade is killed first so Show and Hide never run two tweens on the alpha
            // at once; SetUpdate(true) lets the fade ignore Time.timeScale.
            tweener = canvasGroup.DOFade(value, duration).SetUpdate(true);
        }

        private void Start() {

            canvasGroup.alpha = 0.0f;
            var canvas = GetComponentInParent<Canvas>().rootCanvas;

            // Following stops once Hide's fade reaches 0 and resumes as soon as a Show raises
            // alpha above 0.
            this.UpdateAsObservable()
            .TakeUntilDestroy(this)
            .Where(_ => Target != null)
            .Where(_ => IsVisible)
            .Subscribe(_ => {
                // 座標を同期
                transform.localPosition = canvas.WorldToLocalPoint(Target.position);
            });
        }

        private void OnDestroy() {
            Utility.KillTween(ref tweener, false);
        }
    }
}
