/*
 * Action node that logs the configured message once when it starts, then reports success on its
 * first execute tick.
 */
using UnityEngine;
using Arbor;
using Arbor.BehaviourTree;

namespace Gardador.SBW
{
	[AddComponentMenu("")]
	[AddBehaviourMenu("Debug/Log")]
	public class DebugLog : ActionBehaviour
	{	
		[SerializeField]
		FlexibleString		logMessage;

		
		protected override void OnStart()
		{
			Debug.Log( logMessage.value );
		}


		protected override void OnExecute()
		{
			FinishExecute( true );
		}
	}
}
