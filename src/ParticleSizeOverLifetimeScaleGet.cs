/*
 * Calculator that turns the configured particle system's progress into a scale vector. The flag
 * goes to GetParticleProgress, its result goes to CalculateParticleScale, and a null system yields
 * Vector3.zero.
 */
using UnityEngine;
using Arbor;

namespace Gardador.SBW
{
    public class ParticleSizeOverLifetimeScaleGet : Calculator
	{
		[SerializeField]
		FlexibleField<ParticleSystem>	particle;
        [SerializeField]
        private FlexibleBool durationIsStartLifeTime= new FlexibleBool(true);

        [SerializeField]
        OutputSlotVector3 scale;


		public override void OnCalculate()
		{
			var value = particle.value;
            if (value == null)
            {
                scale.SetValue(Vector3.zero);
                return;
            }
            var progress = value.GetParticleProgress(durationIsStartLifeTime.value);
            scale.SetValue(value.CalculateParticleScale(progress));
		}
	}

}
