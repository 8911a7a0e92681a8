/*
 * Scales a light effect each frame by the distance to the nearest player. The distance is clamped
 * to the min/max range, normalised to 0..1 and mapped through scaleEvaluationCurve. While the
 * clairvoyant flag is set, the distance is treated as 0, which clamps to the minimum and gives the
 * curve value at 0. StopEmission only pauses the particle emission; the scaling keeps running.
 */
using DG.Tweening;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    public class PillarOfLight : MonoBehaviour
    {
        [SerializeField]
        private float emissionDistanceMin = 1.0f;

        [SerializeField]
        private float emissionDistanceMax = 10.0f;

        [SerializeField]
        private Transform effect = default;

        [SerializeField]
        private ParticleEmmisionController emmisionController = default;

        [SerializeField]
        private AnimationCurve scaleEvaluationCurve = default;

        [Inject]
        private IPlayerList playerList = default;

        [Inject]
        private IIngameCommonParameters ingameCommonParameters = default;


        public void StopEmission()
        {
            emmisionController.Pause();
        }


        void Update()
        {
            var dist = ingameCommonParameters.IsClairvoyant ? 0.0f : GetNearestPlayerDistance();
            dist = Mathf.Clamp(dist, emissionDistanceMin, emissionDistanceMax);
            // Example: with min 1 and max 10, a player 5.5 away gives 0.5, and one 0.3 away clamps
            // to 1 and gives 0.
            var normalizedDistance = Mathf.InverseLerp(emissionDistanceMin, emissionDistanceMax, dist);
            var scale = scaleEvaluationCurve.Evaluate(normalizedDistance);
            effect.localScale = Vector3.one * scale;
        }

        private float GetNearestPlayerDistance()
        {
            // Starts at the maximum, so with no players the result is the maximum and the curve is
            // read at 1.
            var result = emissionDistanceMax;

            for (var i = 0; i < playerList.Players.Count; i++)
            {
                var d = (playerList.Players[i].Position - transform.position).magnitude;
                if (d < result)
                {
                    result = d;
                }
            }

            return result;
        }
    }
}
