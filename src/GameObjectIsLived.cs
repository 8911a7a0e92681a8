/*
 * Decorator whose condition passes only while the target GameObject is neither null nor destroyed,
 * using Unity's null comparison.
 */
using UnityEngine;
using Arbor;
using Arbor.BehaviourTree;

namespace Gardador.SBW
{
	[AddComponentMenu("")]
	[AddBehaviourMenu("GameObjectIsLived")]
	public class GameObjectIsLived : Decorator
	{
		[SerializeField]
		FlexibleGameObject target;

		protected override bool OnConditionCheck()
		{
			if( target.value == null)
			{
				return false;
			}

			return true;
		}
	}

}
