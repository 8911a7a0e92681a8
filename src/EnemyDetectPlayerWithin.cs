using Arbor;
using Arbor.BehaviourTree;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    /// Decorator whose condition is simply the detected-player service's Within result. It holds no
    /// state of its own.
    /// </summary>
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Debug/EnemyDetectPlayerWithin")]
    public class EnemyDetectPlayerWithin : Decorator
    {
        [Inject] IDetectedPlayer detectedPlayer;

        protected override bool OnConditionCheck()
        {
            return detectedPlayer.Within();
        }
    }
}
