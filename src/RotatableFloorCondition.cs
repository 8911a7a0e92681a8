using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// Saved state of one rotatable floor: the joint pivot's local rotation to restore on load.
    /// </summary>
    public class RotatableFloorCondition : GimmickCondition
    {
        public Quaternion LocalRotation { get; private set; }

        public void SetLocalRotation(Quaternion rotation)
        {
            LocalRotation = rotation;
        }
    }
}
