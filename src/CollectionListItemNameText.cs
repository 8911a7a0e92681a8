/*
 * Shows a localized name as a static ellipsis text and, while selected, as a scrolling text that
 * scrolls across when it is wider than its mask. SetContent points both texts at one entry;
 * OnSelect swaps in the scroll text and starts PlayAnimation; OnDeselect swaps back, rewinds the
 * tweens and stops the coroutine.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Gardador.SBW
{
    public class CollectionListItemNameText : MonoBehaviour
    {
        [SerializeField] private RectTransform mask;
        [SerializeField] float animationDelayTime = 0.8f;
        [SerializeField] float scrollSpeed = 100;
        [SerializeField] private TMPro.TMP_Text ellipsisText;
        [SerializeField] private TMPro.TMP_Text scrollText;
        [SerializeField] private LocalizeString ellipsisLocalizeString;
        [SerializeField] private LocalizeString scrollLocalizeString;

        private RectTransform scrollRect;
        private Tween firstTween;
        private Tween loopTween;

        public void SetContent(string tableReference, string entryKey)
        {
            ellipsisLocalizeString.SetTable(tableReference);
            ellipsisLocalizeString.SetEntry(entryKey);
            scrollLocalizeString.SetTable(tableReference);
            scrollLocalizeString.SetEntry(entryKey);
            SetEnableText(false);
            // scrollRect is set only here, so OnSelect needs SetContent to have run first.
            scrollRect = scrollText.transform as RectTransform;
        }

        public void OnSelect()
        {
            SetEnableText(true);
            // Forcing a canvas update makes the scroll text's size match the new string before the
            // comparison below.
            Canvas.ForceUpdateCanvases();

            // A name narrower than the mask stays still; equal widths still scroll.
            if (mask.sizeDelta.x > scrollRect.sizeDelta.x)
            {
                return;
            }

            StartCoroutine(PlayAnimation());
        }

        public void OnDeselect()
        {
            SetEnableText(false);

            // Rewind returns a tween to its start and pauses it, which resets the text position.
            if (firstTween != null && firstTween.IsActive() && firstTween.IsPlaying())
            {
                firstTween.Rewind();
            }

            loopTween?.Rewind();
            StopAllCoroutines();
        }

        private IEnumerator PlayAnimation()
        {
            scrollRect.anchoredPosition = ReplaceOnlyX(scrollRect, 0);
            var size = scrollRect.sizeDelta.x;
            var maskSizeX = mask.sizeDelta.x;
            var endValue = ReplaceOnlyX(scrollRect, -size);
            // With width 300, mask 200 and speed 100, the first pass runs 3 s after the delay from
            // x 0 to -300; the loop then runs 5 s from x 200 to -300, so the name comes back in
            // from the mask's right edge.
            var duration = size / scrollSpeed;

            var loopTweenDuration = (size + maskSizeX) / scrollSpeed;
            // SetAutoKill(false) keeps the finished tween alive so OnDeselect can still rewind it,
            // so each run kills the previous one here.
            Utility.KillTween(ref firstTween);
            firstTween = scrollRect.DOAnchorPos(endValue, duration)
                                   .SetDelay(animationDelayTime)
                                   .SetEase(Ease.Linear)
                                   .SetAutoKill(false);

            yield return firstTween.Play().WaitForCompletion();

            if (scrollRect.NullCast() != null)
            {
                scrollRect.anchoredPosition = ReplaceOnlyX(scrollRect, maskSizeX);
            }

            // The loop tween is built only on the first run and reused after that, so its end
            // position and duration stay those of that run.
            loopTween ??= scrollRect.DOAnchorPos(endValue, loopTweenDuration)
                                    .SetLoops(-1, LoopType.Restart)
                                    .SetEase(Ease.Linear);

            loopTween.Play();
        }

        private void SetEnableText(bool isSelected)
        {
            ellipsisText.enabled = !isSelected;
            scrollText.enabled = isSelected;
        }

        private Vector2 ReplaceOnlyX(RectTransform rect, float x)
        {
            var result = rect.anchoredPosition;
            result.x = x;
            return result;
        }

        private void OnDestroy()
        {
            Utility.KillTween(ref firstTween);
            Utility.KillTween(ref loopTween);
        }
    }
}
