/*
 * Creates a private instance of a behaviour-tree prefab through the injected enemy behaviour once,
 * at wake-up, and can overwrite its parameters from a parameter prefab. Each node start plays the
 * instance, the node succeeds once the instance has stopped, and OnEnd stops it. Without a prefab,
 * nothing is created and the node fails on execution.
 */
using Arbor;
using Arbor.BehaviourTree;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{

    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/EnemyBehaviourTreeInstantiateAndPlay")]
    public class EnemyBehaviourTreeInstantiateAndPlay : ActionBehaviour
    {

        [SerializeField] BehaviourTree behaviourTreePrefab = null;
        [SerializeField] FlexibleGameObject parameterPrefab = null;
        BehaviourTree behaviourTreeInstance;

        [Inject] IEnemyBehaviour enemyBehaviour;


        protected override void OnAwake()
        {
            // This guard keeps a repeated wake-up from creating a second instance.
            if (behaviourTreeInstance != null) { return; }

            if (behaviourTreePrefab == null)
            {
                Debug.LogError("プレハブの指定がNull");
                return;
            }

            behaviourTreeInstance = enemyBehaviour.CreateBehaviourTree(behaviourTreePrefab);
            OverwriteParameter();
        }
        protected override void OnStart()
        {
            if (behaviourTreeInstance == null) { return; }

            behaviourTreeInstance.Play();
        }
        protected override void OnExecute()
        {
            if (behaviourTreeInstance == null)
            {
                FinishExecute(false);
                return;
            }
            // Completion is found by polling the play state. The child tree therefore ends this
            // node only by stopping, and that always counts as success.
            if (behaviourTreeInstance.playState == NodeGraph.PlayState.Stop)
            {
                FinishExecute(true);
            }
        }

        protected override void OnEnd()
        {
            if (behaviourTreeInstance != null) { behaviourTreeInstance.Stop(); }
            base.OnEnd();
        }

        void OverwriteParameter()
        {
            // An empty parameterPrefab keeps the prefab's own parameters. An object without
            // ParameterContainerInternal only logs an error.
            var obj = parameterPrefab.value;
            if (obj == null) { return; }
            var param = obj.GetComponent<ParameterContainerInternal>();
            if (param == null) { Debug.LogError("パラメーターが見つからない"); return; }
            behaviourTreeInstance.parameterContainer.OverwriteParameter(param);
        }
        private void OnDestroy()
        {
            // シーンからオブジェクトを破棄する際にインスタンスを破棄
            behaviourTreeInstance = null;
        }

    }
}
