/*
 * Calculator that outputs the main-module duration of the configured particle system, or 0 when
 * none is set.
 */
using UnityEngine;
using Arbor;

namespace Gardador.SBW
{
	[AddComponentMenu("")]
	[AddBehaviourMenu("SBW/ParticleDurationGet")]
	public class ParticleDurationGet : Calculator
	{
		[SerializeField]
		FlexibleField<ParticleSystem>	particle;

		[SerializeField]
		OutputSlotFloat					duration;


		public override void OnCalculate()
		{
			var value = particle.value;
			if ( value == null )
			{
				duration.SetValue( 0 );
				return;
			}

			duration.SetValue( value.main.duration );
		}
	}

}
