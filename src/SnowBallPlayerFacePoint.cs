/*
 * Keeps the wrapped player attached near the top of the snowball and turned toward the stick
 * direction. When the wrapper adds an object tagged "Player" and none is held yet, it becomes a
 * child of this point; when that same object is removed the reference is dropped. Each LateUpdate
 * moves the point, turns it and pins the player to its origin.
 */
using System.Linq;
using UniRx;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
	/// <summary>
	/// 雪玉と子プレイヤーの位置を合わせるクラス
	/// </summary>
	public class SnowBallPlayerFacePoint : MonoBehaviour
	{
		[SerializeField]
		private SnowBallPlayable playableBall;
		[SerializeField]
		private SnowBallWrapper wrapper;
		[SerializeField]
		private Transform center;
		[SerializeField]
		private float distanceToSurface = 0.9f;
		[SerializeField]
		private SnowBallConditionContainer conditionContainer;
		[Inject]
		private IPlayerCamera playerCamera;

		// 値
		private Transform player;
		private SnowBallCondition Condition => conditionContainer.Condition;
		public Vector3 Forward { get; private set; }

		void Start()
		{
			// プレイヤーの生成と消滅に合わせて値を移動する
			wrapper.OnAdded
				.TakeUntilDestroy(this)
				.Where(_ => player == null)
				.Where(wrapable => wrapable.WrapObj.CompareTag("Player"))
				.Subscribe(wrapable =>
				{
					player = wrapable.WrapObj.transform;

					player.SetParent(transform);
					// Starting facing, kept until the first non-zero stick input.
					Forward = Vector3.back;
				});

			wrapper.OnRemoved
				.TakeUntilDestroy(this)
				.Where(_ => player != null)
				.Where(wrapper => wrapper.WrapObj.transform == player)
				.Subscribe(_ =>
				{
					player = null;
				});
		}

		void LateUpdate()
		{
			//回転とプレイヤーの移動

			if (player == null) return;

			// 回転に合わせてずらす
			Vector3 vec = Vector3.up;

			float radius = Condition.Radius;
			// Sits below the top surface: radius 2 with distanceToSurface 0.9 puts the point 1.1
			// above center.
			transform.position = center.position + vec * (radius - distanceToSurface);

			var direction = playableBall.MoveInputDirection;
			if (direction != Vector2.zero)
			{
				var targetRotationY = RotationUtility.GetTargetRotationY(playerCamera.Camera.transform, direction);
				Forward = Quaternion.AngleAxis(targetRotationY, Vector3.up) * Vector3.forward;
			}

			// Forward keeps its last value while the stick is idle.
			transform.rotation = Quaternion.LookRotation(Forward, Vector3.up);

			// Re-zeroed every frame so the player cannot drift from the point.
			player.localPosition = Vector3.zero;
			player.localRotation = Quaternion.identity;
		}
	}
}
