/*
 * Outputs the Boundary component found on the enemy transform picked by id. It caches both the
 * component and the id, and repeats the find and GetComponent only when the id changes.
 */
using UnityEngine;
using Zenject;
using Arbor;
using Arbor.BehaviourTree;

namespace Gardador.SBW
{
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/EnemyBoundaryGet")]
    public class EnemyBoundaryGet : Calculator
    {
        [SerializeField]
        private FlexibleField<EnemyTransformId> id;
        [SerializeField]
        private OutputSlot<Boundary> output;

        [Inject]
        private IEnemyTransformFinder transformFinder;

        private Boundary cash;
        private EnemyTransformId idCash;

        public override void OnCalculate()
        {
            // The transform search and GetComponent run only when the requested id differs from
            // the one cached last time; otherwise the stored component is reused.
            if (idCash != id.value)
            {
                var tf = transformFinder.FindTransform(id.value);
                cash = tf.GetComponent<Boundary>();
                idCash = id.value;
            }

            output.SetValue(cash);
        }
    }
}
