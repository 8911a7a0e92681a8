/*
 * Serialized pairs of a spawn object and a count, read when the enemy initializes so that each
 * gadget pool is filled in advance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Gardador.SBW
{
    [Serializable]
    public class EnemyGadgetPreSpawn
    {
        [SerializeField]
        private EnemyGadgetSpawnObject gadget;

        [SerializeField]
        private int count;

        public EnemyGadgetSpawnObject Gadget => gadget;

        public int Count => count;
    }

    /// <summary>
    /// 事前スポーンリスト
    /// </summary>
    public class EnemyGadgetPreSpawnList : MonoBehaviour, IEnemyGadgetPreSpawnList
    {
        [SerializeField]
        private List<EnemyGadgetPreSpawn> preSpawnGadgets;

        private IReadOnlyList<EnemyGadgetPreSpawn> preSpawnGadgetsReadOnly;

        /// <summary>
        /// The read-only wrapper is created on first access and cached. It wraps the serialized
        /// list without copying it, so later changes to that list's contents still show through.
        /// </summary>
        public IReadOnlyList<EnemyGadgetPreSpawn> PreSpawnGadgets => preSpawnGadgetsReadOnly ?? (preSpawnGadgetsReadOnly = preSpawnGadgets.AsReadOnly());
    }
}
