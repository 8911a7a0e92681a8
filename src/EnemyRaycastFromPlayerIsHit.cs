/*
 * Decorator that casts a ray from the detected player toward this enemy, with both ends raised by
 * 0.25. It passes when the first thing hit within the given distance is this enemy's own game
 * object.
 */
using Arbor;
using Arbor.BehaviourTree;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    /// エネミー自身へのレイキャストが命中するかどうか
    /// </summary>
    public class EnemyRaycastFromPlayerIsHit : Decorator
    {
        [SerializeField] FlexibleFloat distance;
        
        [Inject] IDetectedPlayer player = null;
        [Inject] ILocomotorAgent agent = null;
        [Inject] IEnemyGameObjectSelfGetter selfGameObject = null;

        protected override bool OnConditionCheck()
        {
            var layer = agent.CollidableLayers;
            // Adds the enemy's own layer to the collidable layers so the ray can hit it; for layer
            // 9 this ORs in 512.
            layer |= 1 << selfGameObject.GetGameObject().layer;
            
            var height = 0.25f;

            var origin = player.DetectedPlayer.Position;

            //めっちゃ足元から飛ばすとアリの穴をのぞけるから
            origin.y += height;

            //自分の位置に向けて飛ばす。ただほんの少し足元位置を上げる。
            var position = agent.Position;
            position.y += height;
            var tempDirection = position - origin;

            //PlayerからEnemyへレイキャストする
            if (Physics.Raycast(origin, tempDirection, out var hit, distance.value, layer ))
            {
                // Any other first hit, such as an object between them, fails the check.
                if (hit.collider.gameObject == selfGameObject.GetGameObject())
                {
                    return true;
                }
            }

            return false;
        }
    }
}
