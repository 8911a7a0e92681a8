/*
 * Service that plays the configured particle player when the node starts, passing the autoStop
 * flag, and stops it when the node ends.
 */
using UnityEngine;
using Arbor;

namespace Gardador.SBW
{
	public class ParticlePlayerPlayNode : Arbor.BehaviourTree.Service
	{	
		[SerializeField]
		FlexibleField<ParticlePlayer>	particlePlayer;

        [SerializeField]
		FlexibleBool autoStop = new FlexibleBool(true);


		/// <summary>
		/// Cached at start so that OnEnd stops the same player even if the input changes.
		/// </summary>
		ParticlePlayer	particlePlayerValue;


		protected override void OnStart()
		{
			particlePlayerValue = particlePlayer.value;
			if ( particlePlayerValue == null )
			{
				return;
			}
			particlePlayerValue.Play( autoStop.value );
		}


		protected override void OnEnd()
		{
			if ( particlePlayerValue == null )
			{
				return;
			}
			particlePlayerValue.StopParticle();
		}
	}
}
