/*
 * Keeps a map from each damage-trigger group to the triggers in it and exposes that map through
 * the group-controller interface. Filling, enabling and disabling are handed to helper methods
 * called on the dictionary itself. The map starts empty, and InitializeEnemy is the only entry
 * point here that receives the enemy object to fill it from.
 */
using System.Collections.Generic;

namespace Gardador.SBW
{
    /// <summary>
    ///     DamageTriggerコライダーのグループを管理クラス
    /// </summary>
    public class EnemyDamageTriggerGroupDictionary : IEnemyDamageTriggerGroupController, IEnemyInitializable
    {
        // グループ辞書
        private readonly Dictionary<EnemyDamageTriggerGroup, List<EnemyDamageTrigger>> dictionary =
            new Dictionary<EnemyDamageTriggerGroup, List<EnemyDamageTrigger>>();

        #region IEnemyDamageTriggerGroupController 実装

        public void InitializeEnemy(UnityEngine.GameObject gameObject)
            => dictionary.Initialize(gameObject);

        public void SetEnableTrigger(EnemyDamageTriggerGroup group, bool enabled)
            => dictionary.SetEnableTrigger(group, enabled);

        public void DisableAllTrigger()
            => dictionary.DisableAllTrigger();

        /// <summary>
        /// Returns null rather than an empty list when the group has no entry, for example before
        /// InitializeEnemy or for a group the enemy lacks, so callers must null-check. The
        /// read-only wrapper stops callers from changing the stored list.
        /// </summary>
        public IReadOnlyList<EnemyDamageTrigger> FindTriggers(EnemyDamageTriggerGroup group)
            => dictionary.TryGetValue(group, out var triggers) ? triggers.AsReadOnly() : null;

        #endregion IEnemyDamageTriggerGroupController 実装
    }
}
