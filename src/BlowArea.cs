/*
 * Pushes players and snowballs that stay in this trigger along the object's forward axis by
 * calling AddExternalForce on their IForceApplicible component. Players get either a fixed
 * override force or the base force scaled up. Other scripts can change both amounts and the
 * acceleration at runtime.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public class BlowArea : MonoBehaviour
    {
        [SerializeField]
        private float forceAmount = 1.0f;

        private float accelerationAmount;
        private float playerForceAmount = 10.0f;
        private bool enablePlayerForceAmount;

        /// <summary>
        /// When enabled, players receive forceAmount as an absolute value instead of the scaled
        /// base force.
        /// </summary>
        public void SetPlayerForceAmount(bool enabled, float forceAmount)
        {
            enablePlayerForceAmount = enabled;
            playerForceAmount = forceAmount;
        }

        public void SetForceAmount(float value) => forceAmount = value;
        public void SetAccelerationAmount(float value) => accelerationAmount = value;

        private void OnTriggerStay(Collider other)
        {
            var isPlayer = other.gameObject.CompareTag("Player");

            if (!isPlayer && !other.gameObject.CompareTag("SnowBall"))
            {
                return;
            }

            //IForceApplicableを継承していなければ処理しない
            if (!other.TryGetComponent<IForceApplicible>(out var applicable))
            {
                return;
            }

            var forceAmount = CalculateForceAmount(isPlayer);
            var force = transform.forward * forceAmount;
            // Acceleration starts at zero and stays there until SetAccelerationAmount is called.
            var accel = transform.forward* accelerationAmount;

            applicable.AddExternalForce(force, accel);
        }

        private float CalculateForceAmount(bool stayPlayer)
        {
            if(stayPlayer)
            {
                if(!enablePlayerForceAmount)
                {
                    // Without the override, players get 2.86 times the base force, e.g. a base of
                    // 1 gives 2.86.
                    return forceAmount * 2.86f;
                }
                return playerForceAmount;
            }
            else
            {
                return forceAmount;
            }
        }

        private void OnDrawGizmos()
        {
            var arrowOffset = Vector3.up * 2.0f;
            var pos = transform.position + arrowOffset;
            var dir = transform.forward;
            // Rolls the arrow 90° about forward so the editor gizmo lies along the push direction.
            var rot = Quaternion.AngleAxis(90.0f, transform.forward) * Quaternion.LookRotation(dir, transform.up);

            var savedColor = Gizmos.color;
            Gizmos.color = Color.red;
            MagicaCloth.GizmoUtility.DrawWireArrow(pos, rot, new Vector3(5, 5, 10), false);
            Gizmos.color = savedColor;
        }
    }
}
