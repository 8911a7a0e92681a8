/*
 * Copies the knockdown duration and the snowball damage multiplier from the injected knockdown
 * state to two float output slots on each calculation.
 */
using UnityEngine;
using Zenject;
using Arbor;
using Arbor.BehaviourTree;

namespace Gardador.SBW
{
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/EnemyGetKnockdownParameter")]
    public class EnemyGetKnockdownParameter : Calculator
    {
        [SerializeField]
        private OutputSlotFloat duration;

        [SerializeField]
        private OutputSlotFloat snowBallDamageMultiply;

        [Inject]
        private IEnemyKnockdown enemyKnockdown;

        public override void OnCalculate()
        {
            duration.SetValue(enemyKnockdown.KnockdownDuration);
            snowBallDamageMultiply.SetValue(enemyKnockdown.KnockdownSnowBallDamageMultiply);
        }
    }
}
