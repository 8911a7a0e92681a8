/*
 * Arbor calculator that outputs the game object of the enemy that summoned this one, or null when
 * there is no summoner.
 */
using UnityEngine;
using Zenject;
using Arbor;

namespace Gardador.SBW
{
    public class EnemySummonFromGameObject : Arbor.Calculator
    {
        [SerializeField] OutputSlotGameObject output;
        [Inject] IEnemySummonable enemySummonable;
        public override void OnCalculate()
        {

            EnemyBehaviour bossBehaviour = enemySummonable.SummonerFrom;
            output.SetValue(bossBehaviour != null ? bossBehaviour.gameObject : null);
        }
    }
}
