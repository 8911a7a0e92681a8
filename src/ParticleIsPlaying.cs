/*
 * Calculator that outputs whether the configured particle system is currently playing, and false
 * when none is set.
 */
using UnityEngine;
using Arbor;

namespace Gardador.SBW
{
	[AddComponentMenu("")]
	[AddBehaviourMenu("SBW/ParticleIsPlayings")]
	public class ParticleIsPlaying : Calculator
	{
		[SerializeField]
		FlexibleField<ParticleSystem>	particle;

		[SerializeField]
		OutputSlotBool					output;


		public override void OnCalculate()
		{
			var value = particle.value;
			if ( value == null )
			{
				output.SetValue( false );
				return;
			}

			output.SetValue( value.isPlaying );
		}
	}
}
