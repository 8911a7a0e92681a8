/*
 * Reports whether a collider on the chosen layers touched this trigger during the latest physics
 * step. FixedUpdate clears the flag, and the trigger callbacks of the step that follows set it
 * again.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public class EnterOrStayTriggerDetector : MonoBehaviour
    {
        [SerializeField]
        private LayerMask detectLayer;
        public bool IsDetected => isDetected;

        private bool isDetected;

        private void FixedUpdate()
        {
            isDetected = false;
        }

        private void OnTriggerEnter(Collider other)
        {
            // A collider on layer 8 tests mask bit 256; if the mask lacks that bit, the collider
            // is ignored.
            bool isOutside = ((1 << other.gameObject.layer) & detectLayer.value) == 0;
            if (isOutside) { return; }

            isDetected = true;
        }

        private void OnTriggerStay(Collider other)
        {
            bool isOutside = ((1 << other.gameObject.layer) & detectLayer.value) == 0;
            if (isOutside) { return; }

            isDetected = true;
        }
    }
}
