/*
 * Helpers that read a particle system's playback progress and turn it into a scale from its
 * size-over-lifetime curves.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public static class ParticleSystemExtension
    {
        public static float GetParticleProgress(this ParticleSystem particle, bool durationIsStartLifeTime)
        {
            // A stopped or paused system reports zero progress.
            if (!particle.isPlaying)
                return 0f;

            var time = particle.time;
            var duration = durationIsStartLifeTime ? particle.main.startLifetime.constant : particle.main.duration;
            // e.g. time 0.5 with duration 2 gives 0.25; once time passes the duration the result
            // holds at 1.
            var progress = Mathf.Min(time / duration, 1f);

            return progress;
        }

        public static Vector3 CalculateParticleScale(this ParticleSystem particle, float progress)
        {
            var sol = particle.sizeOverLifetime;
            // e.g. multiplier 2, curve value 0.5 and start size 1 give 1 on this axis.
            var scaleX = sol.xMultiplier * sol.x.curve.Evaluate(progress) * particle.main.startSizeX.constant;
            var scaleY = sol.yMultiplier * sol.y.curve.Evaluate(progress) * particle.main.startSizeY.constant;
            var scaleZ = sol.zMultiplier * sol.z.curve.Evaluate(progress) * particle.main.startSizeZ.constant;

            return new Vector3(scaleX, scaleY, scaleZ);
        }
    }
}
