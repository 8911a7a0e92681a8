/*
 * Writes the injected knockdown state's IsKnockdown flag to a bool output slot each time the node
 * is calculated.
 */
using UnityEngine;
using Zenject;
using Arbor;
using Arbor.BehaviourTree;

namespace Gardador.SBW
{
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/EnemyGetKnockdown")]
    public class EnemyGetKnockdown : Calculator
    {
        [SerializeField]
        private OutputSlotBool knockdown;

        [Inject]
        private IEnemyKnockdown enemyKnockdown;

        public override void OnCalculate()
        {
            knockdown.SetValue(enemyKnockdown.IsKnockdown);
        }
    }
}
