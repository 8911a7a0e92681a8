/*
 * Swaps the sprite of a treasure item icon image, leaving its visibility and colour unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Gardador.SBW
{
	/// <summary>
	/// お宝画像(銅のみ)
	/// 各お宝アイコン（契約書,鍵,トレジャーベル,フィギュア）
	/// </summary>
	public class TreasureItemIcon : MonoBehaviour
	{
		[SerializeField]
		private Image iconImage;

		public void SetIconSprite(Sprite sprite) {
			iconImage.sprite = sprite;
		}
	}
}
