/*
 * Flies an item to the current leader player. After a delay, the drop body is made kinematic and a
 * coroutine starts, stepping once per physics update. Each step moves the object straight toward
 * the leader, with the aim point raised by a height curve. The curve is sampled by how much of the
 * starting horizontal distance has been covered. Both the timer and the coroutine stop if this
 * component is destroyed.
 */
using Gardador.SBW;
using System.Collections;
using UnityEngine;
using UniRx;
using Zenject;

namespace Gardador.SBW
{
	/// <summary>
	/// 生成直後に自動的にプレイヤーに引き取られるアイテムを制御するクラス
	/// </summary>
	public class FieldItemForcedAcquisition : MonoBehaviour
    {
		#region SerializeField
		/// <summary>
		/// 運動曲線
		/// </summary>
		[SerializeField]
		private AnimationCurve heightCurve;

        /// <summary>
        /// ドロップ制御
        /// </summary>
        [SerializeField]
        private FieldObjectDroper droper;

		/// <summary>
		/// 運動速度
		/// </summary>
		[SerializeField]
		private float speed = 2f;
		#endregion

		#region Inject
		/// <summary>
		/// プレイヤー情報リスト
		/// </summary>
		[Inject]
		private readonly IPlayerList playerList;
		#endregion

		#region Public
		/// <summary>
		/// 生成直後アイテムをプレイヤーに持っていくようにさせる
		/// </summary>
		/// <param name="itemObj"></param>
		public void FlyTowardsPlayer(IFieldItemObject itemObj, float delay)
        {
			Observable.Timer(System.TimeSpan.FromSeconds(delay))
				.TakeUntilDestroy(this)
				.Subscribe(_ =>
				{
					droper.Ignore();
					Observable.FromCoroutine(FlyingProc, false)
					.TakeUntilDestroy(this)
					.Subscribe();
				});
        }
		#endregion
	
		#region Private
		private IEnumerator FlyingProc()
		{
			var target = playerList.GetLeader();

			var targetTransform = target.Transform;

			var heightCurveStartXPos = targetTransform.position - transform.position;
			heightCurveStartXPos.y = 0;
			// The 0.01 floor keeps the later ratio from dividing by zero when the item starts
			// directly above or below the leader.
			var startHorizontalDistance = Mathf.Max(0.01f, heightCurveStartXPos.magnitude);

			// 1 / fixedDeltaTime => fps = 50 仮定
			// 1 / 50 * ( 速度 * 50 ) * 速度(m/s)
			var movementDelta = speed * Time.fixedDeltaTime;

			// 到着許容距離
			var arrivalDistance = Mathf.Pow(movementDelta, 2f);

			var waiter = new WaitForFixedUpdate();

			while (true)
			{
				yield return waiter;

				// 上昇下降軌道を求める
				var currentVec = targetTransform.position - transform.position;
				currentVec.y = 0f;
				// Starting 10 away horizontally with 4 left gives a ratio of 0.6; the ratio runs
				// from 0 to 1 as the item closes in, and is clamped to 0 if the leader moves
				// further away than at the start.
				var startRatio = Mathf.Clamp01(1f - currentVec.magnitude / startHorizontalDistance);
				// ターゲットの上下オフセットを求める
				var targetHeightOffset = heightCurve.Evaluate(startRatio);
				
				// プレイヤー==targetの位置を求める
				var velocity = (targetTransform.position + Vector3.up * targetHeightOffset) - transform.position;
				// velocityの方向に1フレーム分移動させる
				var movement = transform.position + velocity.normalized * movementDelta;

				// 位置を適応し、移動量の更新
				transform.position = movement;
			
				// ターゲットとの距離から到着判定
				if (velocity.sqrMagnitude < arrivalDistance)
				{
					// The threshold is the square of one step. With speed 2 and a 0.02 s fixed
					// step, each step is 0.04 and the threshold is 0.0016, so the loop ends once
					// the aim point is under 0.04 away.
					break;
				}
			}

			// Snapping onto the target makes the final position independent of the last partial
			// step.
			transform.position = targetTransform.position;
		}
		#endregion
	}
}
