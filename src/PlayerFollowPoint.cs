/*
 * Moves a follow point ahead of the player. Each physics step, the offset eases toward forward
 * times radius at a rate scaled by horizontal speed. While airborne, the pivot keeps the height it
 * had when last grounded.
 */
using UnityEngine;

namespace Gardador.SBW
{
	public class PlayerFollowPoint : MonoBehaviour
	{
		#region Serialized Field
		[SerializeField]
		private PlayerCharacterController controller;

		[SerializeField]
		private float radius = 3.0f;

		[SerializeField]
		private float speed = 1.0f;

		[SerializeField]
		private Transform point;
		#endregion

		#region Field
		Vector3 prevPivotPos;

		Vector3 pointOffset;
		#endregion

		#region Property
		public Transform Point => point;
		#endregion

		#region MonoBehavoiur
		private void Start()
		{
			point.position = transform.position;
			prevPivotPos = transform.position;
		}

		private void FixedUpdate()
		{
			var pivotPos = transform.position;
			if (!controller.IsGrounded)
			{
				pivotPos.y = prevPivotPos.y;
			}

			var direction = transform.forward * radius;
			// Lerp clamps this to at most 1, so at zero speed the offset stays put; with speed 1,
			// a horizontal speed of 5 and a 0.02 step, it moves a tenth of the way.
			var lerp = controller.HorizontalSpeed * speed * Time.fixedDeltaTime;
			pointOffset = Vector3.Lerp(pointOffset, direction, lerp);

			point.position = pivotPos + pointOffset;

			prevPivotPos = pivotPos;
		}
		#endregion
	}
}
