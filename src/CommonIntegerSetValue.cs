/*
 * Behaviour-tree service that writes its integer input into an EnemyCommonInteger asset when it
 * starts. If no asset is assigned, it does nothing. Every node holding the same asset sees the new
 * value.
 */
using Arbor;
using Arbor.BehaviourTree;
using UnityEngine;

namespace Gardador.SBW
{
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/CommonIntegerSetValue")]
    public class CommonIntegerSetValue : Service
    {
        [SerializeField]
        private FlexibleField<EnemyCommonInteger> commonInteger;

        [SerializeField]
        private FlexibleInt intValue;

        protected override void OnStart()
        {
            if (commonInteger.value == null)
            {
                return;
            }

            commonInteger.value.Value = intValue.value;
        }
    }
}
