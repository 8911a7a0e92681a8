/*
 * Gives each snowball object one condition instance that its components share.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public class SnowBallConditionContainer : MonoBehaviour
    {
        public SnowBallCondition Condition { get; private set; } = new SnowBallCondition();
    }
}
