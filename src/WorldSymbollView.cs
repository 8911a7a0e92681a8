/*
 * Fades the world symbol in and out through a CanvasGroup, using delay, duration and easing from
 * separate show and hide data set in the inspector. It also sets the symbol image, the localized
 * name sprite and the world number. Only one fade runs at a time: a new fade replaces the old one,
 * and destroying the view kills it.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Gardador.SBW
{
    public class WorldSymbollView : MonoBehaviour, IWorldSymbollViewSetter
    {
        [SerializeField] private CanvasGroup canvasGroup = null;
        [SerializeField] private Image symbolImage = null;
        [SerializeField] private LocalizeSprite worldNameLocalizeSprite = null;
        [SerializeField] private WorldSymbollAnimationData showAnimationData = null;
        [SerializeField] private WorldSymbollAnimationData hideAnimationData = null;
        [SerializeField] private LocalizeString worldNumberLocalize = null;

        private Tweener alphaTweener;

        public void SetSymbolImage(Sprite sprite)
        {
            symbolImage.sprite = sprite;
        }

        public void SetWorldNameEntryKey(string entryKey)
        {
            worldNameLocalizeSprite.SetEntry(entryKey);
        }

        public void PlayShowAnimation(bool isPlayAnimation = true)
        {
            var data = showAnimationData;
            SetAlpha(1f, data.Delay, data.Duration, data.Ease, isPlayAnimation);
        }

        public void PlayHideAnimation(bool isPlayAnimation = true)
        {
            var data = hideAnimationData;
            SetAlpha(0f, data.Delay, data.Duration, data.Ease, isPlayAnimation);
        }

        private void SetAlpha(float value, float delay, float duration, Ease ease, bool isPlayAnimation = true)
        {
            alphaTweener?.Kill();
            // When not animating, the duration becomes 0 but the delay still applies, so the alpha
            // changes only after data.Delay seconds.
            alphaTweener = canvasGroup.DOFade(value, isPlayAnimation ? duration : 0).SetDelay(delay).SetEase(ease);
        }

        public void SetWorldNumberText(int world)
        {
            // Passes the world number as argument 0 of the File_WorldNumber entry.
            worldNumberLocalize.SetEntry("File_WorldNumber", new() { { "0", world } });
        }

        private void OnDestroy()
        {
            Utility.KillTween(ref alphaTweener);
        }

        /// <summary>
        /// Fade settings for one direction. The default Ease.Unset leaves the easing to DOTween's
        /// default.
        /// </summary>
        [System.Serializable]
        private class WorldSymbollAnimationData
        {
            [SerializeField] private float delay = 0;
            [SerializeField] private float duration = 0;
            [SerializeField] private Ease ease = Ease.Unset;
            public float Delay => delay;
            public float Duration => duration;
            public Ease Ease => ease;
        }
    }
}
