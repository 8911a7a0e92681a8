/*
 * Behaviour-tree calculator that sends the current integer in an EnemyCommonInteger asset to an
 * int output slot, so tree logic can read a shared counter.
 */
using Arbor;
using UnityEngine;

namespace Gardador.SBW
{
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/CommonIntegerGetValue")]
    public class CommonIntegerGetValue : Calculator
    {
        [SerializeField]
        private FlexibleField<EnemyCommonInteger> commonInteger;

        [SerializeField]
        private OutputSlotInt output;

        public override void OnCalculate()
        {
            output.SetValue(commonInteger.value.Value);
        }
    }
}
