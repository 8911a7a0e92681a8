/*
 * Decorator that passes while the injected locomotor state reports grounded. It reads the flag on
 * every evaluation and keeps no state of its own.
 */
using Arbor;
using Arbor.BehaviourTree;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    /// 地面にいるかどうか
    /// </summary>
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/EnemyIsGround")]
    public class EnemyIsOnGround : Decorator
    {
        /// <summary>ロコモーターステート</summary>
        [Inject] ILocomotorState locomotorState = null;


        protected override bool OnConditionCheck()
        {
            return locomotorState.Grounded;
        }
    }
}
