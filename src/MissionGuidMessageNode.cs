/*
 * Fade and slide run as two separate DOTween tweens, each held in its own field, so a new call
 * kills the running tween of the same kind before starting, while a fade and a slide can run
 * together. Awake records the placed x as home and hides the node, so Show must be called to make
 * it visible. Callbacks are attached to tween completion.
 */
using System;
using DG.Tweening;
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// One mission guide message: it fades in and out, and slides in from and out to one node
    /// width to the left of where it was placed.
    /// </summary>
    public class MissionGuidMessageNode : MonoBehaviour, IMissionGuidMessageNode
    {
        [SerializeField] private RectTransform root;
        [SerializeField] private CanvasGroup canvasGroup;
        [SerializeField] private LocalizeString message;
        [SerializeField] private float duration = 0.3f;
        [SerializeField] private Ease ease = Ease.OutQuad;

        private float homeX;
        private Tween moveTween;
        private Tween fadeTween;

        public void SetMessageEntry(string entryKey)
        {
            message.SetEntry(entryKey);
        }

        public void Show(Action onComplete = null)
        {
            // Show has no delay, while Hide takes one, so a message can be held on screen before
            // it fades out.
            Fade(1f, 0f, onComplete);
        }

        public void Hide(float delaySeconds, Action onComplete = null)
        {
            Fade(0f, delaySeconds, onComplete);
        }

        public void PlayEnterAnimation(Action onComplete = null)
        {
            // Slides from one width left of home back to home; for example, with home x 200 and
            // width 300 it starts at -100.
            Move(homeX - root.sizeDelta.x, homeX, onComplete);
        }

        public void PlayExitAnimation(Action onComplete = null)
        {
            // The reverse slide ends one width left and leaves homeX unchanged, so a later enter
            // still returns to the placed spot.
            Move(homeX, homeX - root.sizeDelta.x, onComplete);
        }

        public void Destroy()
        {
            // Resolves to UnityEngine.Object.Destroy, since this parameterless method takes no
            // argument; the tweens are killed in OnDestroy.
            Destroy(gameObject);
        }

        private void Fade(float alpha, float delaySeconds, Action onComplete)
        {
            Utility.KillTween(ref fadeTween);
            // The delay comes before the fade rather than lengthening it: Hide(2) with duration
            // 0.3 ends 2.3 seconds later.
            fadeTween = canvasGroup.DOFade(alpha, duration)
                .SetDelay(delaySeconds)
                .OnComplete(() => onComplete?.Invoke());
        }

        private void Move(float fromX, float toX, Action onComplete)
        {
            Utility.KillTween(ref moveTween);
            // The start x is set at once before tweening, so a slide begins from its given point
            // even if an earlier slide was cut off midway.
            var position = root.localPosition;
            position.x = fromX;
            root.localPosition = position;
            moveTween = root.DOLocalMoveX(toX, duration)
                .SetEase(ease)
                .OnComplete(() => onComplete?.Invoke());
        }

        private void Awake()
        {
            // Read once, before any slide moves the node, so home is where the layout placed it;
            // moving the root later does not update it.
            homeX = root.localPosition.x;
            canvasGroup.alpha = 0f;
        }

        private void OnDestroy()
        {
            // Both tweens are killed so that neither keeps animating the root or canvas group of a
            // destroyed node.
            Utility.KillTween(ref moveTween);
            Utility.KillTween(ref fadeTween);
        }
    }
}
