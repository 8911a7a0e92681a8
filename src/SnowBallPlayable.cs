/*
 * Turns a resting snowball into a player-driven one and back. StartPlayable enables wrapping,
 * applies playable physics, state and melting rate, stores the input and restarts
 * PlayableOperation. That coroutine pops the ball up and spins it, waits for a firm stick push,
 * launches it toward the camera-relative input, then steers and drives it every physics step until
 * FinishPlayable stops it. BrowOff kicks the ball along the face point's forward direction.
 */
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
	public class SnowBallPlayable : MonoBehaviour
	{
		[SerializeField]
		private SnowBallMovement movement;
		[SerializeField]
		private SnowBallPhysics snowBallPhysics;
		[SerializeField]
		private SnowBallWrapper wrapper;
		[SerializeField]
		private SnowBallExploder snowBallExploder;
		[SerializeField]
		private SnowBallPlayerFacePoint facePoint;
		[SerializeField]
		private SnowBallConditionContainer conditionContainer;
		[Inject]
		private ISnowBallParameters parameters;
		[Inject]
		private IPlayerCamera playerCamera;

		private SnowBallCondition Condition => conditionContainer.Condition;

		public bool CanBePlayable => Condition.IsOnFreeMove && !Condition.IsBroken;
		/// <summary>
		/// Tied to the stored input, which is non-null only between StartPlayable and
		/// FinishPlayable.
		/// </summary>
		public bool IsPlayable => input != null;
		public Vector3 MeltPos => transform.position + Vector3.up * Condition.Radius;
		public Vector2 MoveInputDirection => input?.MoveDirection.Value ?? Vector2.zero; 

		// 値
		IPlayerGamingInput input;
		/// <summary>
		/// Launch direction on entry, then the heading the coroutine steers and drives along.
		/// </summary>
		private Vector3 forward;
		Coroutine playableCoroutine;

		public void Add(IWrapable wrapable)
		{
			wrapper.Add(wrapable);
		}

		public void Remove(IWrapable wrapable)
		{
			wrapper.Remove(wrapable);
		}

		public void SetStartForward(Vector3 forward)
		{
			this.forward = forward;
		}

		public void StartPlayable(IPlayerGamingInput input)
		{
			wrapper.SetIsWrapable(true);

			snowBallPhysics.SetPlayable();
			Condition.SetMoveState(SnowBallMovementState.Playable);
			Condition.SetMeltingRate(parameters.PlayableMeltingRatePerSeconds);


			this.input = input;

			// Stopping any running coroutine first keeps two drive loops from pushing the ball at
			// once.
			if (playableCoroutine != null) StopCoroutine(playableCoroutine);
			playableCoroutine = StartCoroutine(PlayableOperation());
		}

		public void FinishPlayable()
		{
			wrapper.SetIsWrapable(false);

			snowBallPhysics.SetDefault();
			Condition.SetMeltingRate(parameters.MeltingRatePerSeconds);

			input = null;

			if (playableCoroutine != null) StopCoroutine(playableCoroutine);
		}

		public void BrowOff()
		{
			var playerForward = facePoint.Forward;
			// facePoint.Forward follows the latest stick direction, so the kick goes where the
			// player last aimed.
			var backflip = playerForward.normalized * parameters.BackFlipedSpeed;
			movement.ForwardKick(backflip);

			Condition.SetIsBreakOnHit(true);
		}

		public void Burst(int damageAmount)
		{
			snowBallExploder.BurstExplosion(damageAmount);
		}

		private System.Collections.IEnumerator PlayableOperation()
		{
			// いくつかの演出を加えてPlayable図抜ける処理

			movement.Stop();

			// わざと回転させる
			// 回転のパラメータ
			// ジャンプを加える
			transform.rotation = Quaternion.identity;
			movement.AddForce(Vector3.up * 20f, ForceMode.VelocityChange); 

			// 最初に回転する
			// 一定の回転速度になったらそれ以上進まない

			float rotationSpeed = 0f;
			// The spin axis is forward turned 90 degrees about up, so the ball rolls over toward
			// forward.
			var rotationAxis = Quaternion.AngleAxis(90f, Vector3.up) * forward;

			// 入力を受け付けないディレイ
			float startMovementDelay = 0.4f;

			float timer = 0f;

			Vector2 direction;

			while (true)
			{
				// 初速
				var rotationSpeedMax = parameters.PlayableRotationSpeedOnLaunch;
				var acceleration = parameters.PlayableRotationAccelerationOnLaunch;
				// rotationSpeed is in turns per second: acceleration 2 reaches a max of 3 after
				// 1.5 s, then spins 3 × 360 = 1080 degrees per second.
				rotationSpeed += acceleration * Time.deltaTime;
				rotationSpeed = Mathf.Clamp(rotationSpeed, 0f, rotationSpeedMax);

				var euler = rotationSpeed * 360f * Time.deltaTime;
				transform.rotation *= Quaternion.AngleAxis(euler, rotationAxis);

				timer += Time.deltaTime;

				// For the first 0.4 s input is ignored so the hop and spin play out.
				if (timer < startMovementDelay)
				{
					yield return null;
					continue;
				}

				// 正しく入力された場合入力コントロールを加える
				direction = input.MoveDirection.Value;
				float activateThreshold = 0.5f;
				// Compares squared lengths: the stick must reach 0.5, i.e. sqrMagnitude 0.25.
				if (direction.sqrMagnitude >= Mathf.Pow(activateThreshold, 2))
				{
					break;
				}
				yield return null;
			}

			var targetRotationY = RotationUtility.GetTargetRotationY(playerCamera.Camera.transform, direction);
			forward = Quaternion.AngleAxis(targetRotationY, Vector3.up) * Vector3.forward;

			// 初速を加える
			var initialForce = forward * parameters.PlayableMoveSpeedOnLaunch;
			movement.AddForce(initialForce, ForceMode.VelocityChange); 

			var waiter = new WaitForFixedUpdate();

			// ここから停止するまで基礎の動き
			// パラメータを使用するため呼び出し続ける
			while (true)
			{
				yield return waiter;

				var moveInput = input.MoveDirection.Value;
				if (moveInput != Vector2.zero)
				{
					var targetRotationY2 = RotationUtility.GetTargetRotationY(playerCamera.Camera.transform, moveInput);
					// カメラの回転と入力にの回転の差分を求める
					var targetRotation = Quaternion.Euler(0, targetRotationY2, 0);
					var currentRotation = Quaternion.LookRotation(forward, Vector3.up);
					// Turn rate is 360 / PlayableRotationSmooth degrees per second; smooth 0.5
					// with a 0.02 s step allows 14.4 degrees per step.
					float degree = 360f / parameters.PlayableRotationSmooth * Time.fixedDeltaTime;
					var rotation = Quaternion.RotateTowards(currentRotation, targetRotation, degree);
					// forward stays unit length because it is a rotated Vector3.forward.
					forward = rotation * Vector3.forward;
				}

				// maxに到達するまで追加で加える
				float max = parameters.PlayableMoveSpeed;

				// 各軸をそれぞれの積にして差分を求めることでスピードを落とす
				var val = Vector3.Scale(movement.Velocity, new Vector3(1f, 0f, 1f));
				// Only horizontal velocity along forward counts, so sideways and vertical motion
				// are not opposed.
				var dot = Vector3.Dot(val, forward.normalized);
				var current = dot;
				// Acceleration equals the speed shortfall: max 10 and current 6 add 4 along
				// forward; above max it turns negative and brakes.
				var force = (max - current);
				var add = forward * force;

				movement.AddForce(add, ForceMode.Acceleration);
			}
		}
	}
}
