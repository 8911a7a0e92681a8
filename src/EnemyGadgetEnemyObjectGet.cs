using Arbor;
using Arbor.BehaviourTree;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    /// Exposes the owning enemy object to the gadget's tree; null if the gadget was never
    /// initialised.
    /// </summary>
    public class EnemyGadgetEnemyObjectGet : Calculator
    {
        [SerializeField]
        private OutputSlotGameObject enemyObject;

        [Inject]
        private IEnemyGadget enemyGadget;

        public override void OnCalculate()
        {
            enemyObject.SetValue(enemyGadget.EnemyObject);
        }
    }
}
