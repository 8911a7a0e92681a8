/*
 * Spawns an EnemyGadget through the injected spawner, optionally copies parameters onto it,
 * publishes it on an output slot and finishes with success. With caching on, the first instance is
 * kept and handed out again on later executions. With caching off, the stored reference is cleared
 * after each run, so the next execution spawns again.
 */
using Arbor;
using Arbor.BehaviourTree;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    /// ゲームオブジェクトを生成するアクション
    /// </summary>
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/EnemyGadgetInstantiate")]
    public class EnemyGadgetInstantiate : ActionBehaviour
    {
        [SerializeField, Tooltip("キャッシュするかどうか")]
        private bool cached = true;
        [SerializeField] private FlexibleField<EnemyGadget> prefab;
        /// <summary>親トランスフォーム</summary>
        [SerializeField] private FlexibleTransform parent;
        /// <summary>生成座標</summary>
        [SerializeField] private FlexibleVector3 position;
        /// <summary>生成回転値</summary>
        [SerializeField] private FlexibleQuaternion rotation;
        /// <summary>上書きするパラメーターのオブジェクト</summary>
        [SerializeField] private FlexibleField<ParameterContainerInternal> parameter;
        [SerializeField] private OutputSlot<EnemyGadget> spawnedGadget;

        [Inject] private IEnemyGadgetSpawner gadgetSpawner;

        private EnemyGadget spawnedGadgetCached;

        protected override void OnExecute()
        {
            if (spawnedGadgetCached == null)
            {
                spawnedGadgetCached = gadgetSpawner.SpawnGadget(prefab, parent, position, rotation);
            }

            ParameterContainerInternal suggestedParameter = parameter.value;
            // The overwrite happens only when a source container is supplied and the spawned
            // gadget carries its own ParameterContainerInternal; otherwise the gadget keeps its
            // own values.
            if (suggestedParameter != null && spawnedGadgetCached.TryGetComponent<ParameterContainerInternal>(out var createdParameter))
            {
                createdParameter.OverwriteParameter(suggestedParameter);
            }

            spawnedGadget.SetValue(spawnedGadgetCached);
            // Clearing after publishing leaves this instance in the output slot, while the next
            // execution spawns a new one.
            if (!cached) spawnedGadgetCached = null;

            FinishExecute(true);
        }
    }
}
