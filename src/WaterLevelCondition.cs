/*
 * Saved snapshot of one water level: direction, local position, move state and the undo timer's
 * remaining seconds, each set separately by Save.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public class WaterLevelCondition : GimmickCondition
    {
        public bool IsRewind { get; private set; }

        public Vector3 Position { get; private set; }

        public WaterLevel.MoveState MoveState { get; private set; }

        public float UndoSecondsRemaining { get; private set; }

        /// <summary>
        /// A remaining time of 0 or less counts as no running timer, and Load then does not start
        /// one.
        /// </summary>
        public bool IsUndoTimerActive => UndoSecondsRemaining > 0;

        public void SetIsRewind(bool value)
        {
            IsRewind = value;
        }

        public void SetPosition(Vector3 value)
        {
            Position = value;
        }

        public void SetMoveState(WaterLevel.MoveState value)
        {
            MoveState = value;
        }

        public void SetUndoSecondsRemaining(float value)
        {
            UndoSecondsRemaining = value;
        }
    }
}
