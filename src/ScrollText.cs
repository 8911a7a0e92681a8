using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// Localized text that, while playing, scrolls to the left through its mask when it is wider
    /// than the mask.
    /// </summary>
    public class ScrollText : MonoBehaviour
    {
        [SerializeField] private RectTransform mask;
        [SerializeField] private RectTransform textRect;
        [SerializeField] private LocalizeString localizeString;
        [SerializeField] private float animationDelayTime = 0.8f;
        [SerializeField] private float scrollSpeed = 100;

        private Tween tween;

        public void SetContent(string table, string entryKey, Dictionary<string, object> args = null)
        {
            localizeString.SetTable(table);
            localizeString.SetEntry(entryKey, args);
        }

        public void Play()
        {
            Stop();
            // Forces a layout pass so the text width matches the text just set.
            Canvas.ForceUpdateCanvases();

            var width = textRect.sizeDelta.x;
            if (mask.sizeDelta.x >= width)
            {
                return;
            }

            // Each pass moves the text its full width left, then starts again from the beginning.
            var endValue = new Vector2(-width, textRect.anchoredPosition.y);
            tween = textRect.DOAnchorPos(endValue, width / scrollSpeed)
                .SetDelay(animationDelayTime)
                .SetEase(Ease.Linear)
                .SetLoops(-1, LoopType.Restart);
        }

        public void Stop()
        {
            Utility.KillTween(ref tween);
            textRect.anchoredPosition = new Vector2(0f, textRect.anchoredPosition.y);
        }

        private void OnDestroy()
        {
            Utility.KillTween(ref tween);
        }
    }
}
