/*
 * Service that sets the target's active state while the node runs, then restores the state the
 * target had at start when the node ends.
 */
using UnityEngine;
using Arbor;

namespace Gardador.SBW
{
	public class GameObjectActiveNode : Arbor.BehaviourTree.Service
	{	
		[SerializeField]
		FlexibleGameObject	target;

		[SerializeField]
		FlexibleBool        active;


		/// <summary>
		/// Captured at start so that OnEnd restores the same object even if the flexible value
		/// changes in the meantime.
		/// </summary>
		GameObject target_;
		bool       prev;

		protected override void OnStart()
		{
			target_ = target.value;
			if (target_ != null)
			{
				prev = target_.activeSelf;
				target_.SetActive(active.value);
			}
		}


		protected override void OnEnd()
		{
			if ( target_ != null )
			{
				target_.SetActive( prev );
			}
		}
	}
}
