/*
 * Takes an EnemyGadget from the injected pool with the chosen spawn object, position and rotation.
 * It copies an optional parameter container onto the gadget, publishes the instance on an output
 * slot and finishes with success. Nothing is cached, so every execution asks the pool again.
 */
using Arbor;
using Arbor.BehaviourTree;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    /// プールから、EnemyGadgetを生成するアクション
    /// </summary>
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/EnemyGadgetSpawnFromPool")]
    public class EnemyGadgetSpawnFromPool : ActionBehaviour
    {
        [SerializeField] private FlexibleField<EnemyGadgetSpawnObject> gadgetSpawnObject;
        /// <summary>生成座標</summary>
        [SerializeField] private FlexibleVector3 position;
        /// <summary>生成回転値</summary>
        [SerializeField] private FlexibleQuaternion rotation;
        /// <summary>上書きするパラメーターのオブジェクト</summary>
        [SerializeField] private FlexibleField<ParameterContainerInternal> parameter;
        [SerializeField] private OutputSlot<EnemyGadget> spawnedGadget;

        [Inject] private IEnemyGadgetPool gadgetPool;

        protected override void OnExecute()
        {
            EnemyGadget instance = gadgetPool.SpawnGadgetFromPool(gadgetSpawnObject.value, position.value, rotation.value);

            ParameterContainerInternal suggestedParameter = parameter.value;
            // The overwrite is skipped when no source container is set or when the pooled instance
            // has no ParameterContainerInternal of its own.
            if (suggestedParameter != null && instance.TryGetComponent<ParameterContainerInternal>(out var createdParameter))
            {
                createdParameter.OverwriteParameter(suggestedParameter);
            }

            spawnedGadget.SetValue(instance);

            FinishExecute(true);
        }
    }
}
