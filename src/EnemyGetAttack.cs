/*
 * Writes the result of the injected attack state's IsAttacking call to a bool output slot each
 * time the node is calculated.
 */
using UnityEngine;
using Zenject;
using Arbor;
using Arbor.BehaviourTree;

namespace Gardador.SBW
{
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/EnemyGetAttack")]
    public class EnemyGetAttack : Calculator
    {
        [SerializeField]
        private OutputSlotBool attacking;

        [Inject]
        private IEnemyAttackState enemyAttackState;

        public override void OnCalculate()
        {
            attacking.SetValue(enemyAttackState.IsAttacking());
        }
    }
}
