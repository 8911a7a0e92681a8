using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Gardador.SBW {
	/// <summary>
	/// プレイヤードラマープレイヤー選択ボタンの表示
	/// </summary>
	public class StageSelectButton : MonoBehaviour, IStageSelectButtonSetter, ITitleMenuButton {
		[SerializeField]
		private UIButton button;
		
		[SerializeField]
		private Image selectionImage;
		
		[SerializeField]
		private TMP_Text nameText;
		
		[SerializeField]
		private Color selectedColor;
		
		[SerializeField]
		private Color deselectedColor;

		/// <summary>
		/// Exposed as the setter interface so callers configure the button without holding the
		/// concrete UIButton.
		/// </summary>
		public IUIButtonSetter Button => button;

		/// <summary>
		/// 選択枠の有効/無効
		/// </summary>
		/// <param name="isEnable"></param>
		public void SetSelectionImageEnable(bool isEnable) {
			selectionImage.enabled = isEnable;
		}

		/// <summary>
		/// テキストの設定
		/// </summary>
		/// <param name="text"></param>
		public void SetNameText(string text) {
			nameText.SetText(text);
		}

		/// <summary>
		/// 色の設定
		/// </summary>
		/// <param name="isSelect"></param>
		public void SetColor(bool isSelect) {
			// Only the name text changes colour; selectionImage is toggled separately by
			// SetSelectionImageEnable.
			nameText.color = isSelect ? selectedColor : deselectedColor;
		}

		/// <summary>
		/// ボタンの有効/無効
		/// </summary>
		/// <param name="isEnable"></param>
		public void SetEnableButton(bool isEnable) {
			// Disables only the UIButton component; the selection image and text colour stay as
			// they were.
			button.enabled = isEnable;
		}
	}
}
