/*
 * Lets a holder pick up the ball. Holding makes the body kinematic, stops it and syncs its
 * rotation to the holder, and unholding reverses that. Balls that are already held, blown off or
 * in play cannot be held.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public class SnowBallHold : MonoBehaviour
    {
        [SerializeField] private Transform handle;
        [SerializeField] private SnowBallMovement movement;
        [SerializeField] private SnowBallConditionContainer conditionContainer;

        private HoldableSyncRotation holdableSyncRotation;

        private SnowBallCondition Condition => conditionContainer.Condition;

        /// <summary>
        /// The handle's local offset scales with ball size: (0, 0.5, 0) at size 2 gives (0, 1, 0).
        /// </summary>
        public Vector3 HoldOffset => handle.localPosition * Condition.Size;
        public bool IsOnHolded { get; private set; }

        public void Hold(IHolder holder)
        {
            movement.SetIsKinematic(true);
            movement.Stop();
            
            holdableSyncRotation.Sync(holder);
            
            IsOnHolded = true;
        }

        public void Unhold()
        {
            movement.SetIsKinematic(false);
            movement.Stop();

            holdableSyncRotation.Cancel();
            
            IsOnHolded = false;
        }

        public bool CanHold()
        {
            if (IsOnHolded)
                return false;
            if (Condition.IsOnBrowOff || Condition.IsOnPlayable)
                return false;

            return true;
        }

        // 破壊したときに下を向くとかがやりやすいと思ったので仮にHold
        private void Awake()
        {
            // Created in Awake so it exists before Update and any Hold call.
            holdableSyncRotation = new HoldableSyncRotation(transform);
        }

        private void Update()
        {
            holdableSyncRotation.Update(Condition.Radius);
        }
    }
}
