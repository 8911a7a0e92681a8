/*
 * Calculator that outputs whether two GameObject inputs refer to the same object. Under Unity's
 * equality, two null inputs compare as equal.
 */
using Arbor;
using UnityEngine;

namespace Gardador.SBW
{
    public class GameObjectCompare : Calculator
    {
        [SerializeField]
        private FlexibleGameObject gameObject1;
        [SerializeField]
        private FlexibleGameObject gameObject2;

        [SerializeField]
        private OutputSlotBool output;

        public override void OnCalculate()
        {
            output.SetValue(gameObject1.value == gameObject2.value);
        }
    }
}
