/*
 * Moves a follow point toward the target group's horizontal position, keeping it within a set
 * radius of where it started.
 */
using Cinemachine;
using UnityEngine;

namespace Gardador.SBW
{
	public class FixedAreaCamera : MonoBehaviour
	{
		[SerializeField] float followPointMovableRadius = 5f;
		[SerializeField] CinemachineTargetGroup targetGroup;
		[SerializeField] Transform movePoint;

		Vector3 startPoint;

		// Start is called before the first frame update
		void Start()
		{
			startPoint = movePoint.position;
		}

		void LateUpdate()
		{
			Vector3 move = targetGroup.transform.position - startPoint;
			move.y = 0;
			// Example: with radius 5 and the group 8 units away on the ground plane, the point
			// sits 5 units out in that direction, and its height stays at the start height.
			float distance = Mathf.Clamp(move.magnitude, 0, followPointMovableRadius);
			movePoint.position = startPoint + (move.normalized * distance);
		}
	}
}
