/*
 * Writes the injected angry state's IsAngry flag to a bool output slot each time the node is
 * calculated.
 */
using UnityEngine;
using Zenject;
using Arbor;
using Arbor.BehaviourTree;

namespace Gardador.SBW
{
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/EnemyGetAngry")]
    public class EnemyGetAngry : Calculator
    {
        [SerializeField]
        private OutputSlotBool angry;

        [Inject]
        private IEnemyAngry enemyAngry;

        public override void OnCalculate()
        {
            angry.SetValue(enemyAngry.IsAngry);
        }
    }
}
