/*
 * Reads an IFreezable from a flexible field and calls its Freeze with the configured amount and
 * hit position. The action reports success either way, and only logs an error when no target is
 * bound.
 */
using Arbor;
using Arbor.BehaviourTree;
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// Enemy 敵をフリーズさせるアクション
    /// </summary>
    public class EnemyFreeze : ActionBehaviour
    {
        /// <summary>IFreezableインスタンス</summary>
        [SerializeField] private FlexibleField<IFreezable> freezable;
        /// <summary>フリーズ量</summary>
        [SerializeField] private FlexibleFloat freezeAmount = new(1);
        /// <summary>フリーズさせる位置</summary>
        [SerializeField] private FlexibleVector3 hitPosition;

        protected override void OnExecute()
        {
            IFreezable freeze = freezable.value;

            if (freeze == null)
            {
                Debug.LogError("Freezable is null");
                // A missing target still finishes with success, so the tree moves on instead of
                // failing at this node.
                FinishExecute(true);
                return;
            }

            freeze.Freeze(freezeAmount.value, hitPosition.value);

            FinishExecute(true);
        }
    }
}
