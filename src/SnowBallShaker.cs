/*
 * Makes the snowball wobble and tints it by health while it is moving freely or being played. Each
 * frame Shake swings the ball and wrap parents sideways along a sine, and UpdateColor writes
 * gradient colors into a property block. In any other state both parents sit at their local origin
 * and the colors revert to defaults.
 */
using UniRx;
using System;
using UnityEngine;

namespace Gardador.SBW
{
	public class SnowBallShaker : MonoBehaviour
	{
		[Serializable]
		public class ColorSequece
		{
			[SerializeField]
			private string colorPropertyName;
			[SerializeField]
			private Color defaultColor = Color.black;
			[SerializeField]
			private Gradient gradation;

			public string ColorPropertyName => colorPropertyName;
			public Color DefaultColor => defaultColor;
			public Gradient Gradation => gradation;
		}

		[SerializeField]
		private MeshRenderer ball;
		[SerializeField]
		private Transform ballParent;
		[SerializeField]
		private Transform wrapParent;
		[SerializeField]
		private float shakeRange = 0.2f;
		[SerializeField]
		private float shakeSpeed = 1f;
		[SerializeField]
		private AnimationCurve shakeSpeedCurve;
		[SerializeField]
		private ColorSequece[] colorSequence;
		[SerializeField]
		private SnowBallConditionContainer conditionContainer;

		private SnowBallCondition Condition => conditionContainer.Condition;

		// 値
		private float t;
		/// <summary>
		/// Reused each frame so no new block is allocated per update.
		/// </summary>
		private MaterialPropertyBlock matPropertyBlock;

		void Start()
		{
			matPropertyBlock = new MaterialPropertyBlock();
		}

		void Update()
		{
			Shake();
			UpdateColor();
		}

		private void UpdateColor()
		{
			// Reading the block first keeps properties set elsewhere on the renderer.
			ball.GetPropertyBlock(matPropertyBlock);

			if (Condition.IsOnFreeMove || Condition.IsOnPlayable)
			{
				var hp = Condition.Hp.Value;
				// 0 at full health, 1 at empty: Hp at half of HpMax gives 0.5.
				float t = 1f - Condition.Hp.Value / SnowBallCondition.HpMax; 

				// 色は0~1
				foreach (var v in colorSequence)
				{
					Color color = v.Gradation.Evaluate(t);
					matPropertyBlock.SetColor(v.ColorPropertyName, color);
				}
			}
			else
			{
				foreach (var v in colorSequence)
				{
					matPropertyBlock.SetColor(v.ColorPropertyName, v.DefaultColor);
				}
			}

			ball.SetPropertyBlock(matPropertyBlock);
		}

		private void Shake()
		{
			if (Condition.IsOnFreeMove || Condition.IsOnPlayable)
			{
				var freezeAmount = Condition.Hp.Value;

				var t = 1f - Condition.Hp.Value / SnowBallCondition.HpMax;

				var speed = shakeSpeedCurve.Evaluate(t);
				speed *= this.shakeSpeed;
				// this.t is the running sine phase: a curve value of 2 with shakeSpeed 1 advances
				// it 2 radians per second.
				this.t += Time.deltaTime * speed;
				var x = Mathf.Sin(this.t) * this.shakeRange;
				// Resetting to local zero first stops offsets from piling up across frames.
				ballParent.localPosition = Vector3.zero;
				wrapParent.localPosition = Vector3.zero;

				var pos = ballParent.position;
				pos += Vector3.right * x;
				ballParent.position = pos;
				wrapParent.position = pos;
			}
			else
			{
				ballParent.localPosition = Vector3.zero;
				wrapParent.localPosition = Vector3.zero;
			}

		}
	}
}
