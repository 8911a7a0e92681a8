/*
 * Scene-view experiment that sweeps the rigidbody's colliders from this object toward a target,
 * including triggers. On a hit it draws the hit point and normal. With a capsule assigned, it also
 * compares three ways of placing a stop point along the path: the closest point on the capsule,
 * the horizontal distance minus the radius, and the sweep's own distance.
 */
using UnityEngine;

namespace Gardador.SBW
{
	public class RigidbodySweepTester : MonoBehaviour
	{
		[SerializeField]
		Transform	target;
		[SerializeField]
		Rigidbody	rb;
		[SerializeField]
		CapsuleCollider capsuleCollider;

		void OnDrawGizmos()
		{
			if( target == null || rb == null )
			{
				return;
			}

			// The sweep length equals the full distance to the target, so only obstacles before
			// the target count.
			if( rb.SweepTest( target.position - transform.position , out var hitInfo, (target.position - transform.position).magnitude, QueryTriggerInteraction.Collide ) )
			{
				Gizmos.color = Color.red;
				Debug.DrawLine( transform.position, hitInfo.point, Color.red );
				Gizmos.DrawSphere( hitInfo.point, 0.2f );

				Debug.DrawLine( hitInfo.point, hitInfo.point + hitInfo.normal * 0.5f, Color.red );
				if( capsuleCollider != null )
				{
					var height = capsuleCollider.height;
					var radius = capsuleCollider.radius;
					var position = capsuleCollider.ClosestPoint( hitInfo.point );
					Gizmos.DrawSphere( position, 0.2f );

					// Green marks a point along the path offset by the gap between the hit and the
					// closest point on the capsule.
					var distance = (hitInfo.point - position).magnitude;
					var diff = (target.position - transform.position).normalized * distance;
					Gizmos.color = Color.green;
					Gizmos.DrawSphere( transform.position + diff, 0.2f );

					var q = hitInfo.point - transform.position;
					q.y = 0.0f;
					
					// Cyan uses only the horizontal distance to the hit, minus the capsule radius.
					var distance2 = q.magnitude - capsuleCollider.radius;
					var diff2 = (target.position - transform.position).normalized * distance2;
					Gizmos.color = Color.cyan;
					Gizmos.DrawSphere( transform.position + diff2, 0.2f );

					// Blue uses the sweep's reported distance.
					var dis = (target.position - transform.position).normalized * hitInfo.distance;
					Gizmos.color = Color.blue;
					Gizmos.DrawSphere( transform.position + dis, 0.2f );
				}
			}

			Debug.DrawLine( transform.position, target.position, Color.green );
		}
	}
}
