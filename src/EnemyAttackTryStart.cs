/*
 * Decorator condition that passes while an attack is already running. Otherwise it passes only if
 * the executer manages to start one, so the check itself can start an attack.
 */
using Arbor;
using Arbor.BehaviourTree;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/EnemyAttackTryStart")]
    public class EnemyAttackTryStart : Decorator
    {
        [Inject] IDetectedPlayer detectedPlayer;
        [Inject] IEnemyAttackExecuter attackExecuter;

        /// <summary>条件判定</summary>
        protected override bool OnConditionCheck()
        {
            if (attackExecuter.IsAttacking()) { return true; }
            return attackExecuter.TryStartAttack();
        }
    }
}
