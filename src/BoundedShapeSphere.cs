/*
 * Tests whether a point lies within radius of the owner's position; the rotation is ignored.
 */
using UnityEngine;

namespace Gardador.SBW
{
	[CreateAssetMenu(menuName = "Gardador/SBW/Enemy/BoundedShapeSphere")]
	public class BoundedShapeSphere : BoundedShape
	{
		[SerializeField] float radius = 5.0f;

		public override bool Within(Vector3 selfPosition, Quaternion selfRotation, Vector3 targetPosition)
		{
			var offset = targetPosition - selfPosition;
			// Compares squared lengths to avoid a square root; a point exactly on the surface
			// counts as inside.
			if (offset.sqrMagnitude > radius * radius)
			{
				return false;
			}
			return true;
		}
	}
}
