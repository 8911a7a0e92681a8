/*
 * Header for the selected world. It shows a frame color, a crest, the hiddenTomIcon, a localized
 * name sprite and number, and a treasure counter written as acquired / total. The whole view fades
 * through a CanvasGroup and starts invisible in Awake. SetAlpha either tweens over alphaDuration
 * or, when not animating, runs a zero-length fade.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Gardador.SBW
{
    public class WorldNameView : MonoBehaviour, IWorldNameViewSetter
    {
        [SerializeField] private Image frameImage = null;
        [SerializeField] private Image crestImage = null;
        [SerializeField] private Image hiddenTomIcon = null;
        [SerializeField] private LocalizeSprite worldNameLocalizeSprite = null;
        [SerializeField] private TMP_Text treasureCountText = null;
        [SerializeField] private CanvasGroup canvasGroup = null;
        [SerializeField] private float alphaDuration = 0;
        [SerializeField] private LocalizeString worldNumberLocalize = null;

        /// <summary>
        /// The running fade. It is replaced on every SetAlpha call and killed when the view is
        /// destroyed.
        /// </summary>
        private Tweener tweener;

        public void SetFrameImageColor(Color color)
        {
            frameImage.color = color;
        }

        public void SetCrestImage(Sprite sprite)
        {
            crestImage.sprite = sprite;
        }

        public void SetEnableHiddenTomIcon(bool isActive)
        {
            hiddenTomIcon.enabled = isActive;
        }

        public void SetWorldNameEntryKey(string entryKey)
        {
            worldNameLocalizeSprite.SetEntry(entryKey);
        }

        public void SetWorldNumberLocalize(int world)
        {
            worldNumberLocalize.SetEntry("File_WorldNumber", new() { { "0", world } });
        }

        public void SetTreasureCountText(int count, int maxCount)
        {
            // Writes, for example, 3 / 10 for 3 of 10 treasures.
            treasureCountText.SetText($"{count} / {maxCount}");
        }

        public void SetAlpha(float value, bool isPlayAnimation = false)
        {
            // Killing the previous fade first stops two fades from fighting over the alpha, for
            // example a fade-in started while a fade-out is still running.
            tweener?.Kill();
            tweener = canvasGroup.DOFade(value, isPlayAnimation ? alphaDuration : 0);
        }

        private void Awake()
        {
            canvasGroup.alpha = 0;
        }

        private void OnDestroy()
        {
            Utility.KillTween(ref tweener);
        }
    }
}
