/*
 * Tracks a collect-items mission with one counter per target item. Counters advance as items are
 * collected, and the mission is complete once every counter reaches its goal.
 */
using System;

namespace Gardador.SBW
{
    /// <summary>
    /// 集めたアイテムの数が無くなるまでアイテムを回収する
    /// </summary>
    public class MissionCollectItemsCondition : MissionCondition
    {
        /// <summary>
        /// 集める先のアイテムID
        /// </summary>
        public MissionCollectItemsCounter[] Counters { get; private set; }

        public override void GenerateContents(MissionData mission)
        {
            Data = mission;
            // The mission must be a MissionCollectItems. Its targets define the counters, in the
            // same order.
            var collectMission = mission as MissionCollectItems;

            Counters = new MissionCollectItemsCounter[collectMission.Targets.Length];

            for (var i = 0; i < collectMission.Targets.Length; i++)
            {
                var target = collectMission.Targets[i];
                Counters[i] = new MissionCollectItemsCounter(target.ID, target.Count);
            }
        }

        public void UpdateCollectCount(ItemID collectedItemID)
        {
            for (var i = 0; i < Counters.Length; i++)
            {
                var counter = Counters[i];
                // Every counter whose target matches is advanced, so a target listed twice gains
                // on both counters.
                if (counter.Target != collectedItemID)
                {
                    continue;
                }

                counter.Current++;
            }
        }

        public bool IsCompleted()
        {
            // Example: with goals of A×3 and B×2, collecting A three times and B once stays
            // incomplete, because B is at 1 of 2. With no counters the result is true.
            for (var i = 0; i < Counters.Length; i++)
            {
                var counter = Counters[i];
                if (counter.Current < counter.CollectCount)
                {
                    return false;
                }
            }

            return true;
        }
    }
}
