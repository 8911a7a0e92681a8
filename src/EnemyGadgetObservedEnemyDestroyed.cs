/*
 * Decorator that passes when the injected status observable reports that the enemy it observes is
 * gone. The value is read fresh on every evaluation and no state is kept.
 */
using Arbor;
using Arbor.BehaviourTree;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>観測している敵のオブジェクトが消えたかできごと</summary>
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/EnemyGadgetObservedEnemyDestroyed")]
    public class EnemyGadgetObservedEnemyDestroyed : Decorator
    {
        /// <summary>ステータス監視</summary>
        [Inject] IEnemyStatusObservable statusObservable = null;


        // 観測している敵が消えていたらtrueを返す
        protected override bool OnConditionCheck()
        {
            return statusObservable.IsObservedTargetDestroyed;
        }
    }
}
