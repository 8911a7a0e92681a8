/*
 * Maps each trigger group to the attack triggers on one enemy so they can be switched on and off
 * by group. InitializeEnemy fills the map from the enemy's GameObject through the Initialize
 * extension, then disables every trigger. The other methods act on whatever the map holds at the
 * time of the call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Gardador.SBW
{
    public class EnemyAttackTriggerGroupDictionary : IEnemyInitializable, 
        IEnemyAttackTriggerGroupController, IDisposable
    {
        private Dictionary<EnemyAttackTriggerGroup
            , List<EnemyAttackTrigger>>  dictionary = new Dictionary<EnemyAttackTriggerGroup, 
            List<EnemyAttackTrigger>>();

        private GameObject gameObject;
        private bool initialized;

        public void InitializeEnemy(GameObject gameObject)
        {
            // A second call logs an error and changes nothing.
            if (initialized)
            {
                Debug.LogError("二重初期化");
                return;
            }

            initialized = true;
            this.gameObject = gameObject;

            dictionary.Initialize<EnemyAttackTriggerGroup, EnemyAttackTrigger>(gameObject);

            // Triggers start disabled, so no attack deals damage until a group is enabled.
            DisableAllTrigger();
        }

        public void SetEnableAttackTrigger(EnemyAttackTriggerGroup group, bool enable)
        {
            dictionary.SetEnableTrigger(group , enable);
        }

        public void DisableAllTrigger()
        {
            dictionary.DisableAllTrigger();
        }

        public void Dispose()
        {
            // Clearing drops the references but leaves the colliders' enabled states as they are.
            dictionary.Clear();
        }
    }
}
