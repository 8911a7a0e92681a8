/*
 * Service that leaves the target untouched at start and sets its active state only when the node
 * ends.
 */
using UnityEngine;
using Arbor;

namespace Gardador.SBW
{
	public class GameObjectActiveSetOnEnd : Arbor.BehaviourTree.Service
	{	
		[SerializeField]
		FlexibleGameObject	target;

		[SerializeField]
		FlexibleBool        active;

		
		protected override void OnEnd()
		{
			target.value.SetActive(active.value);
		}
	}
}
