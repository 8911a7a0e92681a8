/*
 * Outputs the GameObject of the enemy transform picked by a fixed serialized id. Unlike the
 * flexible id elsewhere, this id is set in the inspector, and the lookup runs again on every
 * calculation.
 */
using UnityEngine;
using Zenject;
using Arbor;
using Arbor.BehaviourTree;

namespace Gardador.SBW
{
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/EnemyGetModelObject")]
    public class EnemyGetModelObject : Calculator
    {
        [SerializeField]
        private EnemyTransformId id;

        [SerializeField]
        private OutputSlotGameObject outputSlotGameObject;

        [Inject]
        private IEnemyTransformFinder transformFinder;

        public override void OnCalculate()
        {
            outputSlotGameObject.SetValue(transformFinder.FindTransform(id).gameObject);
        }
    }
}
