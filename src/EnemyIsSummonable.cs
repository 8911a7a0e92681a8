/*
 * Decorator that passes whenever the injected summoner reports it can summon, calling that check
 * again on every evaluation.
 */
using Arbor;
using Arbor.BehaviourTree;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    /// 雪玉ねずみの召還可能かどうか
    /// </summary>
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/EnemyIsSummonable")]
    public class EnemyIsSummonable : Decorator
    {
        // 召喚者
        [Inject] IEnemySummoner summoner;

        protected override bool OnConditionCheck()
        {
            return summoner.IsSummonable();
        }
    }
}
