/*
 * Picks pickupCount random, distinct entries from a Transform list and outputs them as a List,
 * using a partial Fisher-Yates shuffle over a copy held in innerList. A count of 0, or one larger
 * than the list, means all entries, shuffled.
 */
using Arbor;
using Arbor.BehaviourTree;
using System.Collections.Generic;
using Zenject;
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// トランスフォームリストから、指定した個数を取り出して出力する
    /// </summary>
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/TransformListRandomPickup")]
    public class TransformListRandomPickup : ActionBehaviour
    {
        [SerializeField] private FlexibleField<IList<Transform>> transformList;
        [SerializeField] private FlexibleInt pickupCount = new FlexibleInt(0);
        [SerializeField] private OutputSlot<List<Transform>> outputList;
        private List<Transform> innerList = new List<Transform>(32);

        protected override void OnExecute()
        {
            IList<Transform> list = transformList.value;
            int pickupCountValue = pickupCount.value;
            if (pickupCountValue == 0)
            {
                pickupCountValue = list.Count;
            }

            if (list.Count < pickupCountValue) { pickupCountValue = list.Count; }

            innerList.Clear();
            foreach (var item in list)
            {
                innerList.Add(item);
            }

            // After step i, slot i holds a uniform pick from the entries not yet chosen; with 5
            // items and a count of 2, index 0 swaps with one of 0..4 and index 1 with one of 1..4,
            // since the int Random.Range excludes its maximum.
            for (int i = 0; i < pickupCountValue; i++)
            {
                int next = Random.Range(i, innerList.Count);
                Transform temp = innerList[i];
                innerList[i] = innerList[next];
                innerList[next] = temp;
            }
            if (innerList.Count - pickupCountValue > 0)
            {
                // Drops the unchosen tail; in that example, the 3 entries from index 2 onward.
                innerList.RemoveRange(pickupCountValue, innerList.Count - pickupCountValue);
            }
            // The same innerList instance is output on every run, so a later execution rewrites
            // the list that earlier readers were handed.
            outputList.SetValue(innerList);

            FinishExecute(true);
        }

        private void OnDestroy()
        {
            innerList.Clear();
        }
    }
}
