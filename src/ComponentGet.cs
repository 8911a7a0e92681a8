/*
 * Calculator that looks up a component of the output slot's declared type on the target's
 * GameObject and writes it to the output slot, logging an error when the lookup fails.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Arbor;

namespace Gardador.SBW
{
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/ComponentGet")]
    public class ComponentGet : Calculator
    {
        [SerializeField]
        FlexibleComponent target;

        [SerializeField]
        OutputSlotComponent output;


        public override void OnCalculate()
        {
            var targetValue = target.value;
            // A null target also resets the output slot to null.
            if (targetValue == null)
            {
                Debug.LogError("GetComponent失敗 対象がNULL " + gameObject.name + " " + output.dataType.Name);
                output.SetValue(null);
                return;
            }

            var value = targetValue.GetComponent(output.dataType);
            // When no such component exists, an error is logged and the output slot keeps whatever
            // it held before.
            if (value == null)
            {
                Debug.LogError("GetComponent失敗 " + targetValue.gameObject.name + " " + output.dataType.Name);
                return; 
            }

            output.SetValue(value);
        }
    }
}
