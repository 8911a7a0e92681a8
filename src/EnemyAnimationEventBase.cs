/*
 * Base asset for an action run on an animation event, given the event and a target transform.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public abstract class EnemyAnimationEventBase : ScriptableObject
    {
        public abstract void Execute(AnimationEvent animationEvent, Transform target);
    }
}
