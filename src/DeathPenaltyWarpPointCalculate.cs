/*
 * Outputs a random point around the detected player's position on the horizontal plane. The angle
 * is a whole number of degrees, and the distance lies between the two range values.
 */
using UnityEngine;
using Zenject;
using Arbor;
using Arbor.BehaviourTree;

namespace Gardador.SBW
{
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/DeathPenaltyWarpPointCalculate")]
    public class DeathPenaltyWarpPointCalculate : Calculator
    {
        [SerializeField]
        private FlexibleFloat wrapRangeMin;
        [SerializeField]
        private FlexibleFloat wrapRangeMax;

        [SerializeField]
        private OutputSlotVector3 position;

        [Inject]
        private IDetectedPlayer detectedPlayer;

        public override void OnCalculate()
        {
            // The int overload of Random.Range returns 0 to 359, so only whole-degree directions
            // are picked.
            var randomAngle = Random.Range(0, 360) * Mathf.Deg2Rad;
            // Sine and cosine give a unit vector in the XZ plane with Y 0, so the warp point keeps
            // the player's height.
            var randomPosition = new Vector3(Mathf.Sin(randomAngle), 0, Mathf.Cos(randomAngle));
            var randomLength = Random.Range(wrapRangeMin.value, wrapRangeMax.value);

            var warpPosition = randomPosition * randomLength + detectedPlayer.DetectedPlayer.Position;
            position.SetValue(warpPosition);
        }
    }
}
