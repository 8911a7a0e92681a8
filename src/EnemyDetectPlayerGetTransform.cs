/*
 * Outputs the detected player's Transform. When no player is detected, it logs an error and leaves
 * the output slot holding whatever it had before.
 */
using UnityEngine;
using Zenject;
using Arbor;
using Arbor.BehaviourTree;

namespace Gardador.SBW
{
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/EnemyDetectPlayerGetTransform")]
    public class EnemyDetectPlayerGetTransform : Calculator
    {
        [SerializeField]
        private OutputSlotTransform playerTransform;

        [Inject]
        private IDetectedPlayer detectedPlayer;

        public override void OnCalculate()
        {
            if (detectedPlayer.DetectedPlayer == null)
            {
                Debug.LogError("detectedPlayer not find.");
                return;
            }
            playerTransform.SetValue(detectedPlayer.DetectedPlayer.Transform);
        }
    }
}
