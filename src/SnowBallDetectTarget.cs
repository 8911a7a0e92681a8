/*
 * Inspector flags on an object a snowball can hit: whether the hit adds combo and whether it
 * breaks the ball.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public class SnowBallDetectTarget : MonoBehaviour
    {
        [SerializeField] private bool isAddComboOnHit;
        [SerializeField] private bool isBreakBallOnHit;

        public bool              IsAddComboOnHit  => isAddComboOnHit;
        public bool              IsBreakBallOnHit => isBreakBallOnHit;
    }
}
