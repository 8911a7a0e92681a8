/*
 * Outputs how many pooled gadgets of the given spawn object are active, as reported by the
 * injected pool. A missing spawn object gives 0.
 */
using UnityEngine;
using Zenject;
using Arbor;
using Arbor.BehaviourTree;

namespace Gardador.SBW
{
    public class EnemyGadgetActiveCountFromLoop : Calculator
    {
        [SerializeField]
        private FlexibleField<EnemyGadgetSpawnObject> gadgetSpawnObject;
        [SerializeField]
        private OutputSlotInt activeCount;

        [Inject]
        private IEnemyGadgetPool enemyGadgetPool;

        public override void OnCalculate()
        {
            var prefab = gadgetSpawnObject.value;
            if (prefab == null)
            {
                activeCount.SetValue(0);
                return;
            }

            activeCount.SetValue(enemyGadgetPool.CountActive(prefab));
        }
    }
}
