/*
 * Calculator that outputs the target's own activeSelf flag, which ignores whether its parents are
 * active, and outputs false when the target is null or destroyed.
 */
using UnityEngine;
using Arbor;

namespace Gardador.SBW
{
    public class GameObjectActiveGet : Calculator
    {
        [SerializeField]
        private FlexibleGameObject target;
        [SerializeField]
        private OutputSlotBool result;

        public override void OnCalculate()
        {
            GameObject gameObject = target.value;
            result.SetValue(gameObject != null ? gameObject.activeSelf : false);
        }
    }
}
