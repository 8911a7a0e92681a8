/*
 * Scene component that tests whether a point lies inside a BoundedShape asset placed at this
 * object's current position and rotation.
 */
using UnityEngine;

namespace Gardador.SBW
{
	public class Boundary : MonoBehaviour
	{
		[SerializeField] BoundedShape boundedShape;
		[SerializeField] UnityEngine.Color gizmosColor = UnityEngine.Color.cyan;
		Transform cachedTransform;

		void Awake()
		{
			// Cached in Awake, so Within relies on Awake having run first.
			cachedTransform = transform;
		}

		public bool Within(Vector3 targetPosition)
		{
			return boundedShape.Within(cachedTransform.position, cachedTransform.rotation, targetPosition);
		}
	}
}
