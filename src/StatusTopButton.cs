/*
 * Holds the visuals of one main-menu button: a selection frame, a badge, a localized label set by
 * entry key, and a colour pair applied to the button image and the label text together. The type
 * can be set from code, and the UIButton is exposed through IUIButtonSetter.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Gardador.SBW {
	/// <summary>
	/// メインメニューで使われるボタン
	/// </summary>
	public class StatusTopButton : MonoBehaviour, IStatusTopButtonSetter, IStatusTopButton {
		[SerializeField]
		private StatusTopButtonType type;
		
		[SerializeField]
		private UIButton button;

		[SerializeField]
		private Image mainButtonImage;

		[SerializeField]
		private Image selectionFrameImage;

		[SerializeField]
		private Image badgeImage;

		[SerializeField]
		private LocalizeString localizeString;

		[SerializeField]
		private TMP_Text labelText;

		[SerializeField]
		private Color selectedColor;

		[SerializeField]
		private Color deselectedColor;
		
		public IUIButtonSetter Button => button;

		public void SetType(StatusTopButtonType type) {
			this.type = type;
		}

		/// <summary>
		/// 選択枠の有効/無効
		/// </summary>
		public void SetEnableSelectionFrame(bool isEnable) {
			selectionFrameImage.enabled = isEnable;
		}

		/// <summary>
		/// バッジ表示の有効/無効
		/// </summary>
		public void SetEnableBadgeImage(bool isEnable) {
			badgeImage.enabled = isEnable;
		}

		/// <summary>
		/// ボタンのラベル名の設定
		/// </summary>
		public void SetLabelTextEntry(string entryName) {
			localizeString.SetEntry(entryName);
		}

		/// <summary>
		/// Disables only the UIButton component, so the button stays visible but stops working.
		/// </summary>
		public void SetEnableButton(bool isEnable) {
			button.enabled = isEnable;
		}

		/// <summary>
		/// 選択中/非選択中で色の変更
		/// </summary>
		public void SetColor(bool isSelected) {
			var color = isSelected ? selectedColor : deselectedColor;
			mainButtonImage.color = color;
			labelText.color = color;
		}
	}
}
