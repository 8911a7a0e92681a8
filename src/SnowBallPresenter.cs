/*
 * Drives the snowball's visual extras. It shows the brow-off effect whenever the condition reports
 * being on brow off, and once at start spawns the sphere effect under the ball and starts the
 * blinker.
 */
using UniRx;
using UnityEngine;

namespace Gardador.SBW
{
	/// <summary>
	/// Snowballの見た目を決めるクラス
	/// </summary>
	public class SnowBallPresenter : MonoBehaviour
	{
		[SerializeField]
		private SnowBall snowBall;
		[SerializeField]
		private GameObject browOffEffect;
		[SerializeField]
		private SnowBallBlinker blinker;
		[SerializeField]
		private GameObject completeSphereEffect;
		[SerializeField]
		private SnowBallConditionContainer conditionContainer;

		private SnowBallCondition Condition => conditionContainer.Condition;

		void Start()
		{
			// Polls the flag every frame and emits only when it changes.
			Condition.ObserveEveryValueChanged(x => x.IsOnBrowOff)
				.TakeUntilDestroy(this)
				.Subscribe(value =>
				{
					browOffEffect.SetActive(value);
				});

			var effect = Instantiate(completeSphereEffect, snowBall.transform);
			effect.transform.localPosition = Vector3.zero;

			blinker.Blink();
		}
	}
}
