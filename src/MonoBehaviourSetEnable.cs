/*
 * Sets enabled on one MonoBehaviour from targetEnabled, which defaults to true, and reports
 * success; a missing target reports failure and changes nothing.
 */
using Arbor;
using Arbor.BehaviourTree;
using Zenject;
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// MonoBehaviourの有効化・無効化を指定する
    /// </summary>
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/MonoBehaviourSetEnable")]
    public class MonoBehaviourSetEnable : ActionBehaviour
    {
        [SerializeField] private FlexibleBool targetEnabled = new FlexibleBool(true);
        [SerializeField] public MonoBehaviour target;

        protected override void OnExecute()
        {
            if (target == null)
            {
                FinishExecute(false);
                return;
            }

            // This toggles only the component's enabled flag, not the active state of its
            // GameObject.
            target.enabled = targetEnabled.value;

            FinishExecute(true);
        }
    }
}
