/*
 * Drives one vertex point on the stage-map portal line. The point image and the icon image are
 * each coloured from their own three serialized colours by StageMapPortalColorType, either at once
 * or through returned DOTween tweens. A frame image and a set of particle effects are switched on
 * and off on request. Awake hides the frame and collects and stops the ParticleSystem on each
 * direct child of effectRoot, so PlayEffect and StopEffect reach only the effects found at that
 * time.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;

namespace Gardador.SBW {
	public class StageMapPortalLinePoint : MonoBehaviour{

		[SerializeField]
		private Image frameImage;

		[SerializeField]
		private Image pointImage;
		
		/// <summary>
		/// 頂点部分の色
		/// </summary>
		[SerializeField] 
		private Color lockedPointColor;
		
		/// <summary>
		/// 頂点部分の色
		/// </summary>
		[SerializeField] 
		private Color unlockedPointColor;
		
		/// <summary>
		/// 頂点部分の色
		/// </summary>
		[SerializeField] 
		private Color stayPlayerPointColor;
		
		[SerializeField]
		private Image iconImage;
		
		/// <summary>
		/// アイコンの色
		/// </summary>
		[SerializeField] 
		private Color lockedIconColor;
		
		/// <summary>
		/// アイコンの色
		/// </summary>
		[SerializeField] 
		private Color unlockedIconColor;
		
		/// <summary>
		/// アイコンの色
		/// </summary>
		[SerializeField] 
		private Color stayPlayerIconColor;

		[SerializeField]
		private GameObject effectRoot;

		/// <summary>
		/// Filled once in Awake; PlayEffect and StopEffect loop over this list and never search the
		/// hierarchy again.
		/// </summary>
		private List<ParticleSystem> particleSystems = new List<ParticleSystem>();
		
		/// <summary>
		/// 色の変更
		/// </summary>
		/// <param name="colorType"></param>
		public void SetPointColor(StageMapPortalColorType colorType) {
			pointImage.color = GetPointColor(colorType);
		}
		
		/// <summary>
		/// 色の変更
		/// </summary>
		/// <param name="colorType"></param>
		public Tween SetPointColorAnimation(StageMapPortalColorType colorType, float duration) {
			return pointImage.DOColor(GetPointColor(colorType), duration);
		}
		
		/// <summary>
		/// 色の変更
		/// </summary>
		public Tween SetPointColorAnimation(Color color, float duration) {
			return pointImage.DOColor(color, duration);
		}
		
		/// <summary>
		/// 色の変更
		/// </summary>
		/// <param name="colorType"></param>
		public void SetIconColor(StageMapPortalColorType colorType) {
			iconImage.color = GetIconColor(colorType);
		}
		
		/// <summary>
		/// 色の変更
		/// </summary>
		/// <param name="colorType"></param>
		public Tween SetIconColorAnimation(StageMapPortalColorType colorType, float duration) {
			return iconImage.DOColor(GetIconColor(colorType), duration);
		}
		
		/// <summary>
		/// 色の変更
		/// </summary>
		public Tween SetIconColorAnimation(Color color, float duration) {
			return iconImage.DOColor(color, duration);
		}
		
		/// <summary>
		/// Point and icon keep separate colours for the same StageMapPortalColorType, so one type
		/// can give the vertex and its icon different colours; an unlisted value throws.
		/// </summary>
		private Color GetPointColor(StageMapPortalColorType colorType) {
			switch (colorType) {
				case StageMapPortalColorType.Locked:
					return lockedPointColor;
				case StageMapPortalColorType.Unlocked:
					return unlockedPointColor;
				case StageMapPortalColorType.StayPlayer:
					return stayPlayerPointColor;
				default:
					throw new System.ArgumentOutOfRangeException(nameof(colorType), $"Not expected direction value: {colorType}");
			}
		}

		private Color GetIconColor(StageMapPortalColorType colorType) {
			switch (colorType) {
				case StageMapPortalColorType.Locked:
					return lockedIconColor;
				case StageMapPortalColorType.Unlocked:
					return unlockedIconColor;
				case StageMapPortalColorType.StayPlayer:
					return stayPlayerIconColor;
				default:
					throw new System.ArgumentOutOfRangeException(nameof(colorType), $"Not expected direction value: {colorType}");
			}
		}

		/// <summary>
		/// 最初はOFFで使える状態に
		/// </summary>
		private void Awake() {
			frameImage.enabled = false;
			 // Only direct children of effectRoot are scanned, and each must carry a
			 // ParticleSystem because the component is used without a null check.
			 foreach (Transform t in effectRoot.transform) {
			 	var effect = t.GetComponent<ParticleSystem>();
				effect.Stop();
				particleSystems.Add(effect);
			 }
		}

		/// <summary>
		/// パーティクルを再生
		/// </summary>
		public void PlayEffect() {
			foreach(var particleSystem in particleSystems) {
				particleSystem.Play();
			}
		}

		/// <summary>
		/// パーティクルの停止
		/// </summary>
		public void StopEffect() {
			foreach(var particleSystem in particleSystems) {
				particleSystem.Stop();
			}
		}

		/// <summary>
		/// 枠の有効/無効切り替え
		/// </summary>
		public void SetEnableFrame(bool isEnebled) {
			// The frame stays disabled from Awake until this is called with true.
			frameImage.enabled = isEnebled;
		}
	}
}
