/*
 * Holds the visuals of one title-menu button: a selection frame image, a label drawn as a
 * localized sprite chosen by entry key, and a selected/deselected colour pair applied to the label
 * image. The type can be set from code, and the UIButton is exposed through IUIButtonSetter.
 * SetEnableButton toggles only that component and leaves the visuals shown.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Gardador.SBW {
	/// <summary>
	/// タイトルメニューボタン
	/// </summary>
	public class TitleMenuButton : MonoBehaviour, ITitleMenuButtonSetter, ITitleMenuButton {
		[SerializeField]
		private TitleMenuButtonType type;

		[SerializeField]
		private UIButton button;

		[SerializeField]
		private LocalizeSprite labelLocalizeSprite;

		[SerializeField]
		private Image labelTextImage;

		[SerializeField]
		private Image selectionImage;

		[SerializeField]
		private Color selectedColor;

		[SerializeField]
		private Color deselectedColor;

		public IUIButtonSetter Button => button;

		public void SetType(TitleMenuButtonType type) {
			this.type = type;
		}

		/// <summary>
		/// 選択枠の有効/無効
		/// </summary>
		public void SetSelectionImageEnable(bool isEnable) {
			selectionImage.enabled = isEnable;
		}

		/// <summary>
		/// ボタンのラベル名の設定
		/// </summary>
		public void SetLabelEntryKey(string entryKey) {
			labelLocalizeSprite.SetEntry(entryKey);
		}

		/// <summary>
		/// 選択中/非選択中で色の変更
		/// </summary>
		public void SetColor(bool isSelect) {
			labelTextImage.color = isSelect ? selectedColor : deselectedColor;
		}

		public void SetEnableButton(bool isEnable) {
			button.enabled = isEnable;
		}
	}
}
