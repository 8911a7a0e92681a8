/*
 * Behaviour-tree service that fires a Cinemachine impulse from the configured source when the node
 * starts, and does nothing if no source is set.
 */
using UnityEngine;
using Cinemachine;
using Arbor;
using Arbor.BehaviourTree;

namespace Gardador.SBW
{
	[AddComponentMenu("")]
	[AddBehaviourMenu("SBW/CinemachineImpulseGenerate")]
	public class CinemachineImpulseGenerate : Service
	{
		[SerializeField]
		FlexibleField<CinemachineImpulseSource>	impulseSource;

		protected override void OnStart()
		{
			var source = impulseSource.value;
			if ( source == null )
			{
				return;
			}
			source.GenerateImpulse();
		}
	}
}
