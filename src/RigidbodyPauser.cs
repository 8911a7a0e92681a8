/*
 * Freezes a rigidbody by making it kinematic and restores its linear and angular velocity on
 * resume. A repeated Pause or Resume is ignored until the other one has run.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public class RigidbodyPauser : MonoBehaviour
    {
        [SerializeField]
        private Rigidbody rigidBody = default;

        private bool isOnPause = false;
        private Vector3 velocity;
        private Vector3 angularVelocity;

        public void Pause()
        {
            if (isOnPause) { return; }

            // Saved before being zeroed so that Resume can restore the motion as it was at the
            // pause.
            velocity = rigidBody.velocity;
            angularVelocity = rigidBody.angularVelocity;
            rigidBody.velocity = Vector3.zero;
            rigidBody.angularVelocity = Vector3.zero;
            rigidBody.isKinematic = true;
            isOnPause = true;
        }

        public void Resume()
        {
            if (!isOnPause) { return; }

            // A kinematic body keeps no velocity, so it turns dynamic before its velocities return.
            rigidBody.isKinematic = false;
            rigidBody.velocity = velocity;
            rigidBody.angularVelocity = angularVelocity;
            // Cleared after restoring so that stale values are not carried into a later pause.
            velocity = default;
            angularVelocity = default;
            isOnPause = false;
        }
    }
}
