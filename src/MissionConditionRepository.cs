/*
 * Stores the live condition of each registered mission by mission ID, and answers lookups and
 * all-succeeded checks.
 */
using System.Collections.Generic;

namespace Gardador.SBW
{
    /// <summary>
    /// 実行中の全ミッションの情報管理
    /// </summary>
    public class MissionConditionRepository : IMissionConditionSetter, IMissionConditionGetter
    {
        private Dictionary<string, MissionCondition> dictionary = new();

        /// <summary>
        /// Returns null for an ID that was never registered.
        /// </summary>
        public MissionCondition GetCondition(string id)
        {
            if (!dictionary.TryGetValue(id, out var condition))
            {
                return null;
            }

            return condition;
        }


        /// <summary>
        /// Stops at the first mission that hasn't succeeded. An empty ID array gives true.
        /// </summary>
        public bool IsAllSucceed(string[] ids)
        {
            foreach (var id in ids)
            {
                if (!GetCondition(id).IsSucceed.Value)
                {
                    return false;
                }
            }

            return true;
        }

        public void Register(MissionCondition condition)
        {
            // The first condition registered for an ID stays, and later ones with the same ID are
            // ignored.
            if (dictionary.ContainsKey(condition.Data.ID))
            {
                return;
            }

            dictionary.Add(condition.Data.ID, condition);
        }
    }
}
