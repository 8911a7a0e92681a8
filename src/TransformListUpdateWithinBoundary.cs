/*
 * Behaviour-tree action that filters a transform list to the entries inside a Boundary and skips
 * null entries. It reorders the result with ShuffleDestructive and can keep only the first
 * pickupCount before outputting it.
 */
using System.Collections.Generic;
using Arbor;
using Arbor.BehaviourTree;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    public class TransformListUpdateWithinBoundary : ActionBehaviour
    {
        [SerializeField] FlexibleField<Boundary> boundary;
        [SerializeField] FlexibleField<IList<Transform>> transformList;
        [SerializeField] FlexibleBool enablePickupCount = new FlexibleBool(true);
        [SerializeField] FlexibleInt pickupCount = new FlexibleInt(8);
        [SerializeField] OutputSlot<IList<Transform>> outputList;

        /// <summary>
        /// One list is reused and handed out as the output, so a holder of the previous result sees
        /// it overwritten on the next execute.
        /// </summary>
        List<Transform> innerList = new List<Transform>(32);

        protected override void OnExecute()
        {
            innerList.Clear();
            var bound = boundary.value;
            var list = transformList.value;
            foreach (var transform in list)
            {
                if (transform == null)
                {
                    continue;
                }
                if (bound.Within(transform.position))
                {
                    innerList.Add(transform);
                }
            }

            // Truncation comes after this reordering, so the kept items are the first count in the
            // resulting order: 12 inside with pickupCount 8 keeps positions 0 to 7.
            innerList.ShuffleDestructive();

            if (enablePickupCount.value)
            {
                int count = pickupCount.value;
                // A count at or above the number found keeps them all, and zero keeps none.
                if (count < innerList.Count)
                {
                    innerList.RemoveRange(count, innerList.Count - count);
                }
            }

            outputList.SetValue(innerList);

            FinishExecute(true);
        }
    }
}
