/*
 * Receives animation events and does nothing with them.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public class EnemyAnimationEventReceiverDemo : MonoBehaviour
    {
        public void InvokeEvent(AnimationEvent animationEvent)
        {
        }
    }
}
