/*
 * Decorator that passes while the target, by default this object itself, lies within distance of
 * this object, boundary included. A null target fails.
 */
using UnityEngine;
using Arbor;
using Arbor.BehaviourTree;

namespace Gardador.SBW
{
	[AddComponentMenu("")]
	[AddBehaviourMenu("WithinDistance")]
	public sealed class WithinDistance : Decorator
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

			// The squared comparison means distance 3 is checked against 9, so a target exactly 3
			// away passes.
			return ( target.value.position - transform.position ).sqrMagnitude <= Mathf.Pow( distance.value, 2 );
		}
	}
}
