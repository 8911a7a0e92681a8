/*
 * Service that activates an effect GameObject and plays its particle systems while the node runs,
 * then optionally clears and stops them when the node ends. The particle systems are gathered per
 * effect object and cached, so OnStart searches the hierarchy again only when the flexible value
 * points at a different object.
 */
using UnityEngine;
using Arbor;

namespace Gardador.SBW
{
	[AddComponentMenu("")]
	[AddBehaviourMenu("SBW/EffectPlayNode")]
	public class EffectPlayNode : Arbor.BehaviourTree.Service
	{	
		[SerializeField]
		FlexibleGameObject	effectObject;
		[SerializeField]
		bool stopOnEnd = true;
		[SerializeField]
		bool stopOnClear;


		GameObject			effectInstance;
		ParticleSystem[]	particleSystems;


		protected override void OnStart()
		{
			if ( effectObject.value != effectInstance )
			{
				effectInstance = effectObject.value;
				// The true argument includes inactive children, so systems under disabled objects
				// are found before the effect is activated.
				particleSystems	= effectInstance.GetComponentsInChildren<ParticleSystem>( true );
			}

			PlayParticleSystem();
		}


		protected override void OnEnd()
		{
			if ( stopOnClear )
			{
				ClearParticleSystem();
			}

			if ( stopOnEnd )
			{
				StopParticleSystem();
			}
		}


		private void StopParticleSystem()
		{
			if ( particleSystems == null ) return;

			foreach ( var particleSystem in particleSystems )
			{
				particleSystem.Stop( true );
			}
		}


		private void ClearParticleSystem()
		{
			if ( particleSystems == null ) return;

			foreach ( var particleSystem in particleSystems )
			{
				particleSystem.Clear( true );
			}
		}


		private void PlayParticleSystem()
		{
			if ( effectInstance == null ) return;

			effectInstance.SetActive( true );
			
			foreach ( var ps in particleSystems )
			{
				ps.Play( true );
			}
		}
	}
}
