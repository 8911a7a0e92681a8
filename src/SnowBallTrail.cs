/*
 * Pins the trail to the ball's ground contact point, one radius below center, so it stays there as
 * the size changes.
 */
using UnityEngine;

namespace Gardador.SBW
{
	public class SnowBallTrail : MonoBehaviour
	{
		[SerializeField]
		private Vector3 offset;
		[SerializeField]
		private SnowBallConditionContainer conditionContainer;
		private SnowBallCondition Condition => conditionContainer.Condition;

		private void LateUpdate()
		{
			// 球体の大きさに依存させ、地面を滑らせる位置に持ってくる
			transform.localPosition = Vector3.zero;
			// The shift is in world space, independent of the parent's rotation.
			transform.position += Vector3.down * Condition.Radius;
			transform.position += offset;
		}
	}
}
