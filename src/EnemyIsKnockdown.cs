/*
 * Decorator that passes while the injected knockdown component reports the enemy as knocked down,
 * read on every evaluation.
 */
using Arbor;
using Arbor.BehaviourTree;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    /// 気絶したか
    /// </summary>
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/EnemyIsKnockdown")]
    public class EnemyIsKnockdown : Decorator
    {
        // 気絶したか
        [Inject] IEnemyKnockdown knockdown;

        protected override bool OnConditionCheck()
        {
            return knockdown.IsKnockdown;
        }
    }
}
