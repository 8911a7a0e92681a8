/*
 * Behaviour-tree service that enables every collider in the configured list when the node starts
 * and disables them all when it ends. Both steps are skipped if the list is null.
 */
using System.Collections.Generic;
using UnityEngine;
using Arbor;

namespace Gardador.SBW
{
	[AddComponentMenu("")]
	[AddBehaviourMenu("SBW/ColliderEnableNode")]
	public class ColliderEnableNode : Arbor.BehaviourTree.Service
	{	
		[SerializeField]
		FlexibleField<List<Collider>> colliders;

		protected override void OnAwake()
		{
		}

		protected override void OnStart()
		{
			var targets = colliders.value;
			if ( targets == null )
			{
				return;
			}
			foreach ( var target in targets )
			{
				target.enabled = true;
			}
		}

		protected override void OnEnd()
		{
			var targets = colliders.value;
			if ( targets == null )
			{
				return;
			}
			foreach ( var target in targets )
			{
				target.enabled = false;
			}
		}
	}
}
