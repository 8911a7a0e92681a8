/*
 * Page view for a tips dialog. Its setters change localization entry keys for the category, title,
 * description and image, and show or hide the arrow images and the L/R key guide.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityScreenNavigator.Runtime.Core.Page;

namespace Gardador.SBW
{
    public class TutorialTipsDialogPageView : Page
    {
        [SerializeField]
        private LocalizeString  categoryLocalizeString;
        [SerializeField]
        private LocalizeString  titleLocalizeString;
        [SerializeField]
        private LocalizeString  descriptionLocalizeString;
        [SerializeField]
        private LocalizeSprite  tipsLocalizeSprite;
        [SerializeField]
        private Image           leftArrowImage;
        [SerializeField]
        private Image           rightArrowImage;
        [SerializeField]
        private KeyGuide        wayLRButtonKeyGuide;

        /// <summary>
        /// Passes only the entry key; the localize component does the lookup of the actual text.
        /// </summary>
        public void SetCategoryEntryKey(string entryKey)
        {
            categoryLocalizeString.SetEntry(entryKey);
        }

        public void SetTitleEntryKey(string entryKey)
        {
            titleLocalizeString.SetEntry(entryKey);
        }

        public void SetDescriptionEntryKey(string entryKey)
        {
            descriptionLocalizeString.SetEntry(entryKey);
        }

        /// <summary>
        /// Changes the image by localization entry key rather than by taking a sprite directly.
        /// </summary>
        public void SetTipsSpriteEntryKey(string entryKey)
        {
            tipsLocalizeSprite.SetEntry(entryKey);
        }

        /// <summary>
        /// Setting enabled hides only the Image component and leaves its GameObject active, unlike
        /// the key guide setter below, which deactivates the whole object.
        /// </summary>
        public void SetEnableLeftArrowImage(bool isEnabled)
        {
            leftArrowImage.enabled = isEnabled;
        }

        public void SetEnableRightArrowImage(bool isEnabled)
        {
            rightArrowImage.enabled = isEnabled;
        }

        public void SetActiveWayLRButtonKeyGuide(bool isActive)
        {
            wayLRButtonKeyGuide.gameObject.SetActive(isActive);
        }
    }
}
