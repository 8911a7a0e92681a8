/*
 * Holds damage filters and accepts a message only if every filter accepts it. Evaluation stops at
 * the first rejection, and an empty list accepts everything.
 */
using System.Collections.Generic;

namespace Gardador.SBW
{
    public class EnemyDamageFilterEvaluator : IEnemyDamageFilterContainer, IEnemyDamageFilterEvaluator
    {
        private readonly List<IEnemyDamageFilter> filters = new();

        public void AddEnemyDamageFilter(IEnemyDamageFilter filter)
        {
            filters.Add(filter);
        }

        public void RemoveEnemyDamageFilter(IEnemyDamageFilter filter)
        {
            filters.Remove(filter);
        }

        public bool EvaluateDamageApplicableAllFilters(IEnemyDamageMessage damageMessage)
        {
            foreach (var filter in filters)
            {
                if (filter.EvaluateDamageApplicable(damageMessage) == false)
                {
                    return false;
                }
            }

            return true;
        }
    }
}
