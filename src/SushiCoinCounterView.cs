/*
 * Shows a coin count as shadowed text and plays a count-up from one value to another. The counting
 * tween runs a value from 0 to 1 over the duration and maps it to an integer with LerpRoundToInt.
 * It rewrites the text and calls onUpdate only when that integer changes. On completion it writes
 * the exact target, pauses the effect and calls onComplete. OnDestroy kills both animations and
 * sets a flag that turns later Play and Stop calls into no-ops.
 */
using System;
using DG.Tweening;
using LeTai.TrueShadow;
using TMPro;
using UnityEngine;


namespace Gardador.SBW {
	/// <summary>
	/// コインカウンターのView
	/// </summary>
	public class SushiCoinCounterView : MonoBehaviour, ISushiCoinCounterViewSetter {
		[SerializeField]
		private TMP_Text text;

		[SerializeField]
		private TrueShadow textShadow;

		[SerializeField]
		private DOTweenAnimation coinTextAnimation;

		private System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder(12);

		private Tweener tweener;

		private bool isDestroyed;

		/// <summary>
		/// テキストを変更
		/// </summary>
		public void SetText(int value) {
			// One StringBuilder is reused across calls instead of creating a new one each time.
			stringBuilder.Clear();
			stringBuilder.Append(value);
			text.SetText(stringBuilder);
			// シャドウ用のCustomHashを更新
			textShadow.CustomHash = value + text.font.GetHashCode();
		}

		/// <summary>
		/// 数値テキスト演出開始
		/// </summary>
		public void PlayCoinTextAnimation(int from, int to, float duration, Action<int> onUpdate = null,
		                                  Action onComplete = null) {
			// カウントアップアニメーションしているので、停止する前に完全停止させる
			Utility.KillTween(ref tweener, true);
			
			// エフェクトを再生
			coinTextAnimation.DORestart();
			
			// Holds the last integer shown, so frames that round to the same integer cause no text
			// update.
			var value = from;
			// This tween is stored in tweener, so StopCoinTextAnimation and OnDestroy can
			// reach it.
			tweener = DOVirtual.Float(0, 1, duration, time => {
						var newValue = LerpRoundToInt(from, to, time);
						if(value != newValue) {
							value = newValue;
							SetText(value);
							onUpdate?.Invoke(value);
						}
					})
					 .SetEase(Ease.Linear)
					 .OnComplete(() => {
						 SetText(to);
						 StopCoinTextAnimation();
						 onComplete?.Invoke();
					 });
		}

		/// <summary>
		/// 数値テキスト演出開始
		/// </summary>
		public void PlayCoinTextAnimation() {
			if (isDestroyed) {
				return;
			}
			
			// エフェクトを再生
			coinTextAnimation.DORestart();
		}
		
		/// <summary>
		/// 数値テキスト演出開始
		/// </summary>
		public void StopCoinTextAnimation() {
			if (isDestroyed) {
				return;
			}

			coinTextAnimation.DOPause();
			
			// カウントアップアニメーション再生していれば、停止する
			tweener?.Pause();
		}

		private void OnDestroy() {
			isDestroyed = true;
			
			coinTextAnimation.DOKill(complete: true);
			
			// カウントアップアニメーション再生していれば、完全停止させる
			Utility.KillTween(ref tweener, true);
		}

		/// <summary>
		/// Example: from 100 to 110 at t = 0.33 gives 100 + RoundToInt(3.3) = 103; t is clamped to
		/// 0..1, so the result stays between from and to.
		/// </summary>
		internal static int LerpRoundToInt(int from, int to, float t) {
			return from + Mathf.RoundToInt((to - from) * Mathf.Clamp01(t));
		}
	}
}
