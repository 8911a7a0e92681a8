/*
 * Shows or hides a treasure icon by enabling its Image, without deactivating the GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Gardador.SBW {
	/// <summary>
	/// お宝画像
	/// 各お宝アイコン（契約書,鍵,トレジャーベル,フィギュア）
	/// </summary>
	public class TreasureIcon : MonoBehaviour {

		[SerializeField]
		private Image iconImage;

		public void SetEnableIconImage(bool isEnabled) {
			iconImage.enabled = isEnabled;
		}
	}
}
