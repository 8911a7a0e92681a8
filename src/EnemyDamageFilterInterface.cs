/*
 * Splits enemy damage filtering into single filters that judge one damage message, an evaluator
 * that judges a message against all filters, and a container that adds and removes filters.
 */
using Gardador.SBW;
using UnityEngine;

namespace Gardador.SBW
{
    public interface IEnemyDamageFilter
    {
        bool EvaluateDamageApplicable(IEnemyDamageMessage damageMassage);
    }

    public interface IEnemyDamageFilterEvaluator
    {
        bool EvaluateDamageApplicableAllFilters(IEnemyDamageMessage damageMassage);
    }

    public interface IEnemyDamageFilterContainer
    {
        void AddEnemyDamageFilter(IEnemyDamageFilter filter);

        void RemoveEnemyDamageFilter(IEnemyDamageFilter filter);
    }
}
