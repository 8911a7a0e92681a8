/*
 * Slides a player's name panel frame in and out along local Y with DOTween. The hidden position is
 * one frame height below or above, chosen by animationType, and the shown position is y = 0. The
 * panel also switches between a player-coloured name display and a join prompt. Enter and Exit
 * share one tween and two flags: isShowed is set as soon as Enter starts, isShowCompleted only
 * when the slide-in ends, and IsShowedAnimationCompleted needs both. The tweens use independent
 * update, so they run whatever Time.timeScale is.
 */
using System;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Gardador.SBW {
	public class StageSelectPlayerNamePanel : MonoBehaviour, IStageSelectPlayerNamePanelSetter {
		/// <summary>
		/// アニメーションの種類
		/// </summary>
		private enum AnimationType {
			/// <summary>
			/// 下から
			/// </summary>
			Bottom,
			/// <summary>
			/// 上から
			/// </summary>
			Top,
		}
		
		[SerializeField]
		private Image frameImage;

		[SerializeField] 
		private TMP_Text userNameTexts;
		
		[SerializeField]
		private TMP_Text joinTexts;
		
		[SerializeField]
		private TextAlignmentOptions alignmentOptions;
		
		/// <summary>
		/// アニメーションの種類
		/// </summary>
		[SerializeField] 
		private AnimationType animationType;
		
		/// <summary>
		/// アニメーションの時間
		/// </summary>
		[SerializeField] 
		private float duration;
		
		[SerializeField]
		private Color joinFrameColor;

		[SerializeField]
		private KeyGuide joinKeyGuide;

		[Inject]
		private IPlayerUIColorData playerUIColorData;

		private Tween tween;

		private bool isShowed;

		private bool isShowCompleted;

		/// <summary>
		/// 出現時の処理
		/// </summary>
		/// <param name="isPlayAnimation"></param>
		public void Enter(bool isPlayAnimation = true) {
			// Only a fully finished show is skipped; a call made during a slide-in restarts it
			// from the hidden position.
			if(isShowed && isShowCompleted) {
				return;
			}
			
			joinKeyGuide.gameObject.SetActive(false);
			
			isShowed = true;
			isShowCompleted = false;
			
			// Completing the previous tween runs its OnComplete, so an unfinished Exit slide
			// deactivates the object here; SetActive(true) must come after this line to leave the
			// panel active.
			tween?.Kill(true);
			
			gameObject.SetActive(true);
			
			// Example: a frame 80 high with Bottom is placed at y = -80 and then slides to 0,
			// keeping its x and z.
			frameImage.rectTransform.localPosition = GetFrameHidePosition();
			
			var showPosition = GetFrameShowPosition();
			if (isPlayAnimation) {
				tween = frameImage.rectTransform.DOLocalMoveY(showPosition.y, duration)
				                  .SetUpdate(isIndependentUpdate: true)
				                  .OnComplete(() => {
					                  isShowCompleted = true;
				                  });
			}
			else {
				frameImage.rectTransform.localPosition = showPosition;
				isShowCompleted = true;
			}
		}

		/// <summary>
		/// 非表示のアニメーション
		/// </summary>
		/// <param name="isPlayAnimation"></param>
		public void Exit(bool isPlayAnimation = true) {
			isShowed = false;
			
			// Completing a running slide-in sets isShowCompleted, but isShowed is already false,
			// so IsShowedAnimationCompleted stays false.
			tween?.Kill(complete: true);
			
			joinKeyGuide.gameObject.SetActive(false);

			var hidePosition = GetFrameHidePosition();
			if (isPlayAnimation) {
				// The object stays active until the slide-out ends; an Enter made meanwhile
				// completes this tween and then reactivates the object.
				tween = frameImage.rectTransform.DOLocalMoveY(hidePosition.y, duration)
				                  .SetUpdate(isIndependentUpdate: true)
				                  .OnComplete(() => {
					                  gameObject.SetActive(false);
				                  });
			}
			else {
				frameImage.rectTransform.localPosition = hidePosition;
				gameObject.SetActive(false);
			}
		}

		public bool IsShowedAnimationCompleted() => isShowed && isShowCompleted;

		public void SetNameText(string nameText) {
			userNameTexts.SetText(nameText);
		}

		/// <summary>
		/// Enables the name text and disables the join text, and SetJoinColor does the reverse, so
		/// after either call exactly one of the two texts is enabled.
		/// </summary>
		public void SetPlayerColor(int playerID) {
			frameImage.color = playerUIColorData.GetNamePanelColor(playerID);
			userNameTexts.enabled = true;
			joinTexts.enabled = false;
		}

		public void SetJoinColor() {
			frameImage.color = joinFrameColor;
			userNameTexts.enabled = false;
			joinTexts.enabled = true;
		}

		/// <summary>
		/// Enter and Exit both hide the guide, so this must be called after Enter to stay visible;
		/// a null type hides it.
		/// </summary>
		public void SetJoinKeyGuide(InputGuideFormatter.ControllerType? controllerType) {
			if (controllerType == null) {
				joinKeyGuide.gameObject.SetActive(false);
			}
			else {
				joinKeyGuide.gameObject.SetActive(true);
				var text = joinKeyGuide.GetComponentInChildren<TextMeshProUGUI>(true);
				var deviceName = InputGuideFormatter.GetDeviceName(controllerType.Value);
				// Keyboard gets a plain key label, and any other controller gets a TextMeshPro
				// sprite tag built from its device name.
				if (controllerType == InputGuideFormatter.ControllerType.Keyboard) {
					text.text =$"[z]";
				}
				else {
					text.text = $"<sprite name=\"{deviceName}-buttonSouth\">";
				}
			}
		}
		
		private void SetAlignment(TextAlignmentOptions alignmentOptions) {
			userNameTexts.alignment = alignmentOptions;
		}
		
		/// <summary>
		/// Reads the frame's current sizeDelta.y on each call, so a resized frame hides just beyond
		/// its new height; an animationType outside the two cases throws.
		/// </summary>
		private Vector3 GetFrameHidePosition() {
			var y = animationType switch { 
				AnimationType.Bottom => -frameImage.rectTransform.sizeDelta.y,
				AnimationType.Top => frameImage.rectTransform.sizeDelta.y,
				_ => throw new ArgumentOutOfRangeException(nameof(animationType))
			};

			return new Vector3 {
				x = frameImage.rectTransform.localPosition.x,
				y = y,
				z = frameImage.rectTransform.localPosition.z
			};
		}

		private Vector3 GetFrameShowPosition() {
			return new Vector3 {
				x = frameImage.rectTransform.localPosition.x,
				y = 0,
				z = frameImage.rectTransform.localPosition.z
			};
		}

		/// <summary>
		/// Applies the serialized alignment to the name text once, before any Enter call.
		/// </summary>
		private void Awake() {
			SetAlignment(alignmentOptions);
		}

		private void OnDestroy() {
			Utility.KillTween(ref tween, false);
		}
	}
}
