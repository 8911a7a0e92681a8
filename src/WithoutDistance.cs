/*
 * Decorator that passes while the target lies strictly farther than distance from this object. It
 * is the complement of WithinDistance, except that a null target fails here too.
 */
using UnityEngine;
using Arbor;
using Arbor.BehaviourTree;

namespace Gardador.SBW
{
	[AddComponentMenu("")]
	[AddBehaviourMenu("WithoutDistance")]
	public sealed class WithoutDistance : Decorator
	{
		[SerializeField]
		FlexibleTransform target  = new FlexibleTransform( FlexibleHierarchyType.Self );

		[SerializeField]
		FlexibleFloat     distance = new FlexibleFloat();


		protected override bool OnConditionCheck()
		{
			if( target.value == null )
			{
				return false;
			}

			// A target exactly at the distance fails here: 3 away with distance 3 gives 9 > 9,
			// which is false.
			return ( target.value.position - transform.position ).sqrMagnitude > Mathf.Pow( distance.value, 2 );
		}
	}
}
