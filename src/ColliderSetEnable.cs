/*
 * Enables or disables one Collider according to targetEnabled, which defaults to true.
 */
using Arbor;
using Arbor.BehaviourTree;
using Zenject;
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// コライダーの有効化・無効化を指定する
    /// </summary>
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/ColliderSetEnable")]
    public class ColliderSetEnable : ActionBehaviour
    {
        [SerializeField] private FlexibleBool targetEnabled = new FlexibleBool(true);
        [SerializeField] public Collider target;

        protected override void OnExecute()
        {
            // With no collider assigned, the action reports failure and changes nothing.
            if (target == null)
            {
                FinishExecute(false);
                return;
            }

            target.enabled = targetEnabled.value;

            FinishExecute(true);
        }
    }
}
