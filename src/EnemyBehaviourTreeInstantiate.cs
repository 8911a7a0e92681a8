/*
 * Creates one behaviour tree instance from a prefab through the injected enemy behaviour service
 * and outputs that instance's GameObject. It can also overwrite the instance's parameters from a
 * second prefab's parameter container. The instance is kept in a field, so every later calculation
 * returns early without setting the output slot again.
 */
using UnityEngine;
using Zenject;
using Arbor;
using Arbor.BehaviourTree;

namespace Gardador.SBW
{
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/EnemyBehaviourTreeInstantiate")]
    public class EnemyBehaviourTreeInstantiate : Calculator
    {
        [SerializeField]
        private FlexibleGameObject behaviourTreePrefab;
        
        [SerializeField]
        private FlexibleGameObject parameterPrefab;

        [SerializeField]
        private OutputSlotGameObject output;

        private BehaviourTree behaviourTreeInstance = null;

        [Inject]
        private IEnemyBehaviour enemyBehaviour;

        public override void OnCalculate()
        {
            // Once an instance exists, later calculations do nothing, so the tree is created at
            // most once per component.
            if (behaviourTreeInstance != null)
            {
                return;
            }

            if (behaviourTreePrefab.value == null)
            {
                Debug.LogError($"プレハブの指定がNull");
                // No instance is stored on this path, so the next calculation tries again.
                return;
            }

            var prefab = behaviourTreePrefab.value.GetComponent<BehaviourTree>();
            behaviourTreeInstance = enemyBehaviour.CreateBehaviourTree(prefab);
            // Parameters are overwritten right after creation and before the GameObject is
            // published.
            OverwriteParameter();

            output.SetValue(behaviourTreeInstance.gameObject);
        }

        private void OverwriteParameter()
        {
            var paramGameObject = parameterPrefab.value;
            // The parameter prefab is optional; without one, the new tree keeps the parameters it
            // was created with.
            if (paramGameObject == null) return;

            var paramContainer = paramGameObject.GetComponent<ParameterContainerInternal>();
            if (paramContainer == null)
            {
                Debug.LogError("パラメーターが見つからない");
                return;
            }

            behaviourTreeInstance.parameterContainer.OverwriteParameter(paramContainer);
        }
    }
}
