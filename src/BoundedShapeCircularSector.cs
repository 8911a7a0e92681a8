/*
 * Tests a point against a fan shape: a ring sector around the owner's forward axis, with an
 * optional vertical limit.
 */
using UnityEngine;

namespace Gardador.SBW
{
	[CreateAssetMenu(menuName = "Gardador/SBW/Enemy/BoundedShapeCircularSector")]
	public class BoundedShapeCircularSector : BoundedShape
	{
		[SerializeField] float radius = 5.0f;
		[SerializeField] float angle = 120;
		[SerializeField] float height = 1;
		[SerializeField] float innerRadius;

		public override bool Within(Vector3 selfPosition, Quaternion selfRotation, Vector3 targetPosition)
		{
			var offset = targetPosition - selfPosition;
			// Rotating the offset into the owner's local frame makes forward +z, so the angle and
			// height are measured relative to the owner.
			var local = Quaternion.Inverse(selfRotation) * offset;
			var offset2D = new Vector2(local.x, local.z);
			var sqrDistance = offset2D.sqrMagnitude;
			if (sqrDistance < innerRadius * innerRadius)
			{
				return false;
			}
			if (sqrDistance > radius * radius)
			{
				return false;
			}
			// A height of zero or less turns off the vertical check; otherwise the slab is centred
			// on the owner, so height 1 accepts local y within ±0.5.
			if (height > 0 && Mathf.Abs(local.y) > height / 2)
			{
				return false;
			}
			// Atan2(x, z) is the angle from local forward, so with angle 120, targets up to 60
			// degrees to either side pass.
			float offsetAngle = Mathf.Abs(Mathf.Atan2(local.x, local.z) * Mathf.Rad2Deg);
			if (offsetAngle > angle / 2)
			{
				return false;
			}

			return true;
		}
	}
}
