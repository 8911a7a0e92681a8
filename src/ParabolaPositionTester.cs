/*
 * Component that only holds a serialized parabola setting and a target; it has no behaviour.
 */
using UnityEngine;

namespace Gardador.SBW
{
	public class ParabolaPositionTester : MonoBehaviour
	{
		[SerializeField]
		BallisticParabola parabolaParameter;
		[SerializeField]
		Transform target;
	}
}
