/*
 * Plays a BehaviourTree found on a chosen GameObject while this node runs. The tree is played on
 * start, the node succeeds once that tree has stopped, and the tree is stopped on end. Once a tree
 * component has been found it is cached, so later changes to behaviourTreeObject are not picked
 * up.
 */
using Arbor;
using Arbor.BehaviourTree;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{

    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/EnemyBehaviourTreePlay")]
    public class EnemyBehaviourTreePlay : ActionBehaviour
    {

        [SerializeField] FlexibleGameObject behaviourTreeObject;
        BehaviourTree behaviourTreeInstance;

        protected override void OnStart()
        {
            if (behaviourTreeInstance == null)
            {
                var obj = behaviourTreeObject.value;
                behaviourTreeInstance = obj.GetComponent<BehaviourTree>();
            }
            // If the object has no BehaviourTree, the field stays null. OnExecute then fails, and
            // the lookup is tried again on the next start.
            if (behaviourTreeInstance != null)
            {
                behaviourTreeInstance.Play();
            }
        }
        protected override void OnExecute()
        {
            if (behaviourTreeInstance == null)
            {
                FinishExecute(false);
                return;
            }

            if (behaviourTreeInstance.playState == NodeGraph.PlayState.Stop)
            {
                FinishExecute(true);
            }
        }

        protected override void OnEnd()
        {
            if (behaviourTreeInstance != null)
            {
                behaviourTreeInstance.Stop();
            }
            base.OnEnd();
        }

        private void OnDestroy()
        {
            // シーンからオブジェクトを破棄する際にインスタンスを破棄
            behaviourTreeInstance = null;
        }

    }
}
