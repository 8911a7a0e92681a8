/*
 * Shows one tip by setting the localization entry keys of its image, category, title and
 * description, and toggles the page arrows and the page switch key guide. Each setter forwards to
 * one serialized component, so the panel keeps no state of its own.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Gardador.SBW
{
	public class TipsDetailPanel : MonoBehaviour
	{
		[SerializeField] private LocalizeSprite tipsLocalizeSprite;
		[SerializeField] private LocalizeString categoryLocalizeString;
		[SerializeField] private LocalizeString titleLocalizeString;
		[SerializeField] private LocalizeString descriptionLocalizeString;
		[SerializeField] private GameObject leftArrow;
		[SerializeField] private GameObject rightArrow;
		[SerializeField] private KeyGuide switchPageKeyGuide;

		public void SetTipsSpriteEntryKey(string entryKey)
		{
			tipsLocalizeSprite.SetEntry(entryKey);
		}
		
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
		/// The arrow flags come from TipsDetailData, which hides the left arrow on the first tip
		/// and the right arrow on the last.
		/// </summary>
		public void SetActiveLeftArrowImage(bool isActive)
		{
			leftArrow.SetActive(isActive);
		}

		public void SetActiveRightArrowImage(bool isActive)
		{
			rightArrow.SetActive(isActive);
		}

		public void SetSwitchPageKeyGuide(bool isActive)
		{
			switchPageKeyGuide.gameObject.SetActive(isActive);
		}
	}
}
