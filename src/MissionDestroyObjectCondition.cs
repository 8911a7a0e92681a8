/*
 * Holds the progress of a destroy-objects mission as one counter per target obstacle ID, built
 * from the mission's target list. Destruction notices raise the matching counters, and the mission
 * is complete once every counter has reached its required count.
 */
using System;
using System.Linq;
using UnityEngine;
using UniRx;

namespace Gardador.SBW
{
    /// <summary>
    /// ○○を○体、こわすミッションの条件
    /// </summary>
    public class MissionDestroyObjectCondition : MissionCondition
    {
        /// <summary>
        /// 対象の数
        /// </summary>
        public MissionDestroyObjectCounter[] Counters { get; private set; }

        /// <summary>
        /// ミッション設定
        /// </summary>
        public override void GenerateContents(MissionData mission)
        {
            Data = mission;

            var data = mission as MissionDestroyObject;
            // One counter per target entry, in the mission data's order; the data is cast to
            // MissionDestroyObject to read the targets.
            Counters = new MissionDestroyObjectCounter[data.Targets.Length];

            for (int i = 0; i < data.Targets.Length; i++)
            {
                var target = data.Targets[i];
                Counters[i] = new MissionDestroyObjectCounter(target.ID, target.Count);
            }
        }

        public void NotifyDestroyed(FieldObstacleID id)
        {
            foreach (var counter in Counters)
            {
                // Every counter with this target is raised, so duplicate target entries each count
                // the same destruction; unrelated IDs change nothing.
                if (counter.Target == id)
                {
                    counter.Current++;
                }
            }
        }

        /// <summary>
        /// Example: targets A×2 and B×1; after A, A, B every counter meets its count and this
        /// returns true. With no counters the loop is skipped and the result is true.
        /// </summary>
        public bool IsCompleted()
        {
            foreach (var counter in Counters)
            {
                // 設定数を下回っていれば未達成
                if (counter.Current < counter.DestroyCount)
                {
                    return false;
                }
            }

            return true;
        }

        public override void Reset()
        {
            base.Reset();

            // Only the progress is zeroed; the targets and required counts from GenerateContents
            // are kept.
            foreach (var counter in Counters)
            {
                counter.Current = 0;
            }
        }
    }

    public class MissionDestroyObjectCounter
    {
        public FieldObstacleID Target { get; private set; }

        public int DestroyCount { get; private set; }

        public int Current { get; set; }

        public MissionDestroyObjectCounter(FieldObstacleID target, int destroyCount)
        {
            Target = target;
            DestroyCount = destroyCount;
        }
    }
}
