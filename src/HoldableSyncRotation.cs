/*
 * Rolls a held object as its holder moves. Sync stores the holder, Cancel clears it, and Update,
 * called each frame, turns the object by the distance the holder covered that frame.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public class HoldableSyncRotation
    {
        private readonly Transform self;
        private IHolder holder;

        public HoldableSyncRotation(Transform self)
        {
            this.self = self;
        }

        public void Sync(IHolder holder)
        {
            this.holder = holder;
        }

        public void Cancel()
        {
            holder = null;
        }

        public void Update(float radius)
        {
            if (holder == null) return;
            float moveLength = holder.MoveSpeed * Time.deltaTime;
            Vector3 forward = holder.Transform.right;
            // Distance over circumference, in degrees: 0.5 units on radius 0.5 (circumference
            // about 3.14) gives about 57 degrees.
            float angle = 360 * (moveLength / (2 * Mathf.PI * radius));
            Vector3 axis = self.InverseTransformVector(forward);
            self.localRotation *= Quaternion.AngleAxis(angle, axis);
        }
    }
}
