/*
 * Arbor calculator that outputs true only when the switch list is non-empty and every switch in it
 * is on.
 */
using System.Collections.Generic;
using Arbor;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/SwitchesIsAllOn")]
    public class SwitchesIsAllOn : Calculator
    {
        [SerializeField] FlexibleField<IList<SwitchGimmickBase>> switchList;
        [SerializeField] OutputSlotBool isAllOn;

        public override void OnCalculate()
        {
            var list = switchList.value;
            // An empty list counts as not all on, unlike a plain all-of test, which would give
            // true.
            if(list.Count == 0)
            {
                isAllOn.SetValue(false);
                return;
            }

            foreach(var sw in list)
            {
                // Stops at the first switch that is off.
                if(!sw.IsSwitchOn)
                {
                    isAllOn.SetValue(false);
                    return;
                }
            }
            isAllOn.SetValue(true);
        }
    }
}
