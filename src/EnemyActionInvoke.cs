/*
 * Runs an IEnemyAction component on a target GameObject as a tree action. The action is started on
 * node start and updated each execution until it reports completion. It is ended when the node
 * ends.
 */
using Arbor;
using Arbor.BehaviourTree;
using UnityEngine;
using UniRx;
using UniRx.Triggers;
using Zenject;

namespace Gardador.SBW
{
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/EnemyActionInvoke")]
    public class EnemyActionInvoke : ActionBehaviour
    {
        [SerializeField] FlexibleGameObject target;

        IEnemyAction enemyAction;
        GameObject targetObject;
        protected override void OnStart()
        {

            var obj = target.value;
            // The cached component is reused unless the target object has changed. If the target
            // has none, enemyAction stays null and OnExecute fails the node.
            if (enemyAction == null || targetObject != obj)
            {
                targetObject = obj;
                enemyAction = targetObject.GetComponent<IEnemyAction>();
            }
            if (enemyAction != null) { enemyAction.OnActionStart(); }
        }

        protected override void OnExecute()
        {
            if (enemyAction == null)
            {
                FinishExecute(false);
                return;
            }
            enemyAction.OnActionUpdate();
            // The out value becomes the node's success or failure.
            if (enemyAction.IsActionCompleted(out bool result)) { FinishExecute(result); }
        }
        protected override void OnEnd()
        {
            if (enemyAction == null) { return; }
            enemyAction.OnActionEnd();
        }
    }
}
