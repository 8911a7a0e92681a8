/*
 * Calculator that copies the configured trigger detector's IsDetected flag into a bool output slot
 * on every calculation.
 */
using UnityEngine;
using Arbor;

namespace Gardador.SBW
{
    public class EnterOrStayTriggerDetectCalculator : Calculator
    {
        [SerializeField]
        private FlexibleField<EnterOrStayTriggerDetector> triggerDetector;
        [SerializeField]
        private OutputSlotBool detected;

        public override void OnCalculate()
        {
            var detector = triggerDetector.value;
            detected.SetValue(detector.IsDetected);
        }
    }
}
