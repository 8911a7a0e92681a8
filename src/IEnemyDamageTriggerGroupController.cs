/*
 * Enables or disables enemy damage triggers per group, disables them all, and lists the triggers
 * belonging to a group.
 */
using System.Collections.Generic;

namespace Gardador.SBW
{
    public interface IEnemyDamageTriggerGroupController
    {
        void SetEnableTrigger(EnemyDamageTriggerGroup group, bool enabled);
        void DisableAllTrigger();
        IReadOnlyList<EnemyDamageTrigger> FindTriggers(EnemyDamageTriggerGroup group);
    }
}
