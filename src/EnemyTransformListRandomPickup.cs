/*
 * Action that looks up the transforms registered under an id, shuffles them and publishes them to
 * an output slot. The list can optionally be cut down to a fixed count, and the action finishes
 * with success in a single execute.
 */
using Arbor;
using Arbor.BehaviourTree;
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/EnemyTransformListRandomPickup")]
    public class EnemyTransformListRandomPickup : ActionBehaviour
    {
        [SerializeField]
        private FlexibleField<EnemyTransformId> id;

        [SerializeField]
        private OutputSlot<List<Transform>> outputList;

        [SerializeField]
        private FlexibleBool enablePickupCount = new FlexibleBool(false);

        [SerializeField]
        private FlexibleInt pickupCount = new FlexibleInt(0);

        [Inject]
        private IEnemyTransformFinder finder;


        /// <summary>
        /// One list is reused on every execute and is the object handed to the output slot, so
        /// readers see its contents change on the next run.
        /// </summary>
        List<Transform> innerList = new List<Transform>(32);

        protected override void OnExecute()
        {
            innerList.Clear();
            var found = finder.FindTransformList(id.value);
            // A null lookup leaves the list empty, and the action still succeeds with an empty
            // output.
            if (found != null)
            {
                foreach (var item in found)
                {
                    innerList.Add(item);
                }
            }

            innerList.ShuffleDestructive();

            if (enablePickupCount.value)
            {
                var count = pickupCount.value;
                // Example: with 5 found and pickupCount 2, the first 2 after shuffling are kept; a
                // count of 5 or more keeps all of them.
                if (count < innerList.Count)
                {
                    innerList.RemoveRange(count, innerList.Count - count);
                }
            }

            outputList.SetValue(innerList);
            FinishExecute(true);
        }

        private void OnDestroy()
        {
            innerList.Clear();
        }
    }
}
