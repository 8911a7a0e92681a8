/*
 * Holds one image on a stage-map portal line and switches its sprite between a plain line and an
 * arrow. Its colour comes from three serialized colours chosen by StageMapLineColorType, either
 * set at once or tweened with DOTween. The tweened calls return the Tween so the caller can
 * sequence or kill it, and ShowLineAnimation fades the image in from transparent. The UIOffset and
 * FlipImage components are only exposed through properties for other code to use.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Gardador.SBW {
	
	/// <summary>
	/// ステージマップのポータルライン上の画像
	/// </summary>
	[ExecuteAlways]
	public class StageMapPortalLineImage : MonoBehaviour {
		[SerializeField]
		private Image lineImage;
		
		[SerializeField]
		private UIOffset uiOffset;

		[SerializeField]
		private FlipImage flipImage;
		
		/// <summary>
		/// ライン画像
		/// </summary>
		[SerializeField] 
		private Sprite defaultLineSprite;
		
		/// <summary>
		/// 矢印画像
		/// </summary>
		[SerializeField] 
		private Sprite arrowLineSprite;
		
		/// <summary>
		/// 色
		/// </summary>
		[SerializeField] 
		private Color defaultColor;
		
		/// <summary>
		/// 色
		/// </summary>
		[SerializeField] 
		private Color passedColor;
		
		/// <summary>
		/// 色
		/// </summary>
		[SerializeField] 
		private Color stayPlayerColor;
		
		/// <summary>
		/// 幅
		/// </summary>
		[SerializeField] 
		private float width;

		public UIOffset UIOffset => uiOffset;
		public FlipImage FlipImage => flipImage;
		
		/// <summary>
		/// The two sprite setters change only the sprite and keep the image's current colour.
		/// </summary>
		public void ChangeLineImageDefault() {
			lineImage.sprite = defaultLineSprite;
		}

		public void ChangeLineImageArrow() {
			lineImage.sprite = arrowLineSprite;
		}
		
		/// <summary>
		/// ライン色の変更
		/// </summary>
		/// <param name="colorType"></param>
		public void SetColor(StageMapLineColorType colorType) {
			lineImage.color = GetColor(colorType);
		}
		
		/// <summary>
		/// ライン色の変更
		/// </summary>
		/// <param name="colorType"></param>
		public Tween SetColorAnimation(StageMapLineColorType colorType, float duration) {
			return lineImage.DOColor(GetColor(colorType), duration);
		}

		/// <summary>
		/// ライン色の変更
		/// </summary>
		/// <param name="color"></param>
		public Tween SetColorAnimation(Color color, float duration) {
			return lineImage.DOColor(color, duration);
		}
		
		/// <summary>
		/// ラインの表示アニメーション
		/// </summary>
		/// <param name="duration"></param>
		public Tween ShowLineAnimation(float duration) {
			// Alpha is zeroed first so the fade always starts from transparent, even if the line
			// was already visible; the RGB channels are kept and only alpha tweens to 1 over the
			// duration.
			var color = lineImage.color;
			color.a = 0;
			lineImage.color = color;

			return DOTween.ToAlpha(() => lineImage.color, color => lineImage.color = color, 1, duration);
		}

		/// <summary>
		/// Maps each StageMapLineColorType to its serialized colour for both the instant and the
		/// tweened setter; any other value throws ArgumentOutOfRangeException.
		/// </summary>
		private Color GetColor(StageMapLineColorType colorType) {
			switch (colorType) {
				case StageMapLineColorType.Default:
					return defaultColor;
				case StageMapLineColorType.Passed:
					return passedColor;
				case StageMapLineColorType.StayPlayer:
					return stayPlayerColor;
				default:
					throw new System.ArgumentOutOfRangeException(nameof(colorType), $"Not expected direction value: {colorType}");
			}
		}
	}
}
