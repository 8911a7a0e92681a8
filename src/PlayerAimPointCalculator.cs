/*
 * Computes where the aim marker sits around the player. It starts a fixed distance ahead of the
 * player, then moves in the input direction at a fixed speed per physics step, stays within a
 * min–max ring around the player and is snapped down onto the ground. CalculateImpactPoint only
 * returns the candidate; the caller stores it with SetImpactPoint, and the next call starts from
 * that stored point.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public class PlayerAimPointCalculator
    {
        private IPlayerParameters parameters;
        private PlayerCharacterController controller;
        private PlayerRotator rotator;

        public Vector3 ImpactPoint { get; private set; }

        public PlayerAimPointCalculator
        (
            IPlayerParameters parameters,
            PlayerCharacterController controller,
            PlayerRotator rotator
        )
        {
            this.parameters = parameters;
            this.controller = controller;
            this.rotator = rotator;
            // Starts at the player's position until ResetOffset or SetImpactPoint moves it.
            ImpactPoint = controller.transform.position;
        }

        public void ResetOffset()
        {
            var position = controller.transform.position;
            position += controller.transform.forward * parameters.MarkerDistanceOnStartAim;
            SetImpactPoint(position);
        }

        public Vector3 CalculateImpactPoint(Vector2 inputDirection)
        {
            var prev = ImpactPoint;

            // With no input, the stored point is returned unchanged.
            if (inputDirection != Vector2.zero)
            {
                var rotY = rotator.GetTargetRotationY(inputDirection);
                var dir = Quaternion.Euler(0, rotY, 0) * Vector3.forward;
                // Step length is speed times fixedDeltaTime, so the marker speed holds only when
                // this is called once per physics step.
                prev += dir * (parameters.AimMarkerSpeed * Time.fixedDeltaTime);
                prev.y = controller.transform.position.y;

                //入力ベクトルと最終的な座標位置の差
                var delta = prev - controller.transform.position;
                // Distance from the player is clamped along the same direction. E.g. with range
                // 1–4, a candidate 5 away ends up 4 away. A candidate exactly on the player
                // normalizes to zero, so the result is the player's position.
                prev = controller.transform.position + delta.normalized * Mathf.Clamp(
                        delta.magnitude,
                        parameters.MarkerMovableRangeMin,
                        parameters.MarkerMovableRangeMax
                    );

                var impactPoint = prev;
                // The ray starts MarkerPointAboveGround above the player's height and reaches 100
                // down; on a miss, the height stays at the player's.
                impactPoint.y += parameters.MarkerPointAboveGround;

                var maxDistance = 100;
                var triggerInteraction = QueryTriggerInteraction.Ignore;
                var layer = 1 << LayerMask.NameToLayer("Ground");
                if (Physics.Raycast(impactPoint, Vector3.down, out var hit, maxDistance, layer, triggerInteraction))
                {
                    prev.y = hit.point.y;
                }
            }

            return prev;
        }

        public void SetImpactPoint(Vector3 posTo)
        {
            ImpactPoint = posTo;
        }
    }
}
