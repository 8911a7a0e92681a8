/*
 * Outputs whether the given gadget reports itself as lived. A missing gadget counts as false.
 */
using UnityEngine;
using Zenject;
using Arbor;
using Arbor.BehaviourTree;

namespace Gardador.SBW
{
    public class EnemyGadgetIsLived : Calculator
    {
        [SerializeField]
        private FlexibleField<EnemyGadget> gadget;
        [SerializeField]
        private OutputSlotBool isLived;

        public override void OnCalculate()
        {
            var g = gadget.value;
            if (g == null)
            {
                isLived.SetValue(false);
                return;
            }

            isLived.SetValue(g.IsLived);
        }
    }
}
