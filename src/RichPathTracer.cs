/*
 * Steers an agent along the path kept by RichPathUpdater and turns each step into a horizontal
 * velocity and a rotation. MovementUpdate advances to the next steering point, turns toward it at
 * rotationSpeed degrees per second, and returns zero velocity once the end is reached. Otherwise
 * it takes its heading from an enabled RVOController, or straight toward the point, and slows near
 * the end. Update applies the result to the transform only when applyTransform is set; otherwise
 * other code calls MovementUpdate and moves the body itself.
 */
using Pathfinding;
using Pathfinding.RVO;
using Pathfinding.Util;
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// RichPath内部で、移動更新をする
    /// </summary>
    public class RichPathTracer : MonoBehaviour, IPathTracer
    {
        /// <summary>
        /// Units per second. It is also passed to the RVOController as both the desired and the
        /// maximum speed.
        /// </summary>
        [SerializeField]
        private float maxSpeed = 4;
        [SerializeField]
        bool enableRotation = true;

        [SerializeField]
        public float rotationSpeed = 360f;

        /// <summary>
        /// Slowing starts when the remaining distance falls below maxSpeed * slowdownTime.
        /// </summary>
        [SerializeField]
        private float slowdownTime = 0.3f;

        /// <summary>
        /// When false, Update leaves the transform alone.
        /// </summary>
        [SerializeField]
        private bool applyTransform;

        private RichPathUpdater pathUpdater;
        private RVOController rvo;

        public bool EnableRotation {
            get {
                return enableRotation;
            }
            set {
                enableRotation = value;
            }
        }

        /// <summary>
        /// 移動更新
        /// </summary>
        public void MovementUpdate(out PathTracerResult result, float deltaTime, Vector3 currentPosition, Quaternion currentRotation)
        {
            Quaternion resultRotation = currentRotation;
            // Called first on every step because it also advances the path and refreshes the
            // distances and end state read below. With no path it returns currentPosition, so the
            // straight-line heading is zero and the facing is kept.
            Vector3 targetPosition = pathUpdater.UpdateTargetPosition(currentPosition);

            // Rotation is computed even after the end is reached, so the agent can still turn in
            // place.
            if (enableRotation) {
                resultRotation = CalculateRotation(deltaTime, currentRotation, currentPosition, targetPosition);
            }

            if (pathUpdater.ReachedEndOfPath) {
                result.Velocity = Vector3.zero;
                result.Rotation = resultRotation;
                return;
            }

            // Direction towards which we should move
            Vector2 dir = default;

            // With RVO, the collision-corrected step is divided by deltaTime to turn it into a
            // velocity in units per second.
            if (rvo != null && rvo.enabled) {
                rvo.SetTarget(targetPosition, maxSpeed, maxSpeed);

                // Calculate the delta movement (corrected for collisions by the RVOController)
                Vector3 delta = rvo.CalculateMovementDelta(currentPosition, deltaTime);

                // Convert to units/second
                dir = new Vector2(delta.x, delta.z) * (1.0f / deltaTime);
            } else {
                // Direction towards which we should move
                dir = (new Vector2(targetPosition.x, targetPosition.z) - new Vector2(currentPosition.x, currentPosition.z)).normalized * maxSpeed;
            }

            // The local solver uses the current velocity as input and quite strongly tries to adhere to that,
            // so we need to make sure that we don't feed it our desired velocity but rather our current velocity.
            Vector3 currentForward = currentRotation * Vector3.forward;
            // Only the horizontal part of the current facing is passed on.
            Vector2 forwardsVelocity = new Vector2(currentForward.x, currentForward.z);
            // Check if we have reached the target and are close to standing still
            float slowdown = (pathUpdater.DistanceToEndOfPath < maxSpeed * slowdownTime) ? Mathf.Sqrt(pathUpdater.DistanceToEndOfPath / (maxSpeed * slowdownTime)) : 1;

            // Near the end the speed factor is sqrt(distance / (maxSpeed * slowdownTime));
            // otherwise it is 1. With maxSpeed 4 and slowdownTime 0.3 the zone is 1.2 units, and
            // at 0.3 units left the factor is sqrt(0.25) = 0.5. ClampVelocity scales the allowed
            // speed by it and also receives the rotation flag and the current facing.
            Vector2 vel = MovementUtilities.ClampVelocity(dir, maxSpeed, slowdown, enableRotation, forwardsVelocity);

            // Vertical velocity is always zero, so height is not changed here.
            result.Velocity = new Vector3(vel.x, 0, vel.y);
            result.Rotation = resultRotation;
        }

        /// <summary>
        /// 新しい移動速度を設定する
        /// </summary>
        public void SetSpeed(float speed, float rotateSpeed)
        {
            // Takes effect on the next MovementUpdate. rotateSpeed is in degrees per second.
            maxSpeed = speed;
            rotationSpeed = rotateSpeed;
        }

        /// <summary>
        /// 目的地への移動が完了しているか
        /// </summary>
        public bool HasArrived()
        {
            // While a search is pending, the old path's end state is ignored, so a new destination
            // never reports arrival early.
            if (pathUpdater.WaitingForPathCalculation)
            {
                // 計算中は false
                return false;
            }
            return pathUpdater.ReachedEndOfPath;
        }

        /// <summary>
        /// 新しい目的地を設定する
        /// </summary>
        public void UpdatePath(Vector3 currentPosition, Vector3 destination)
        {
            // This only starts the search. The new path replaces the old one when the result
            // arrives, and until then MovementUpdate keeps following the previous path.
            pathUpdater.SearchPath(currentPosition, destination);
        }

        private void Awake()
        {
            // Both components are looked up on the same GameObject. RichPathUpdater is required;
            // the RVOController is optional.
            pathUpdater = GetComponent<RichPathUpdater>();
            rvo = GetComponent<RVOController>();
        }

        /// <summary>
        /// 移動を更新する
        /// </summary>
        private void Update()
        {
            if (!applyTransform)
            {
                return;
            }
            // 現在の座標と回転を取得
            Vector3 currentPosition = transform.position;

            // 移動更新
            MovementUpdate(out var resultTracer, Time.deltaTime, currentPosition, transform.rotation);

            // Moves by the returned velocity times this frame's deltaTime.
            transform.SetPositionAndRotation(
                currentPosition + resultTracer.Velocity * Time.deltaTime,
                resultTracer.Rotation
                );
        }

        private Quaternion CalculateRotation(float deltaTime, Quaternion currentRotation, Vector3 currentPosition, Vector3 targetPosition)
        {
            var targetRotation = GetTargetLookRotation(currentPosition, targetPosition, currentRotation);
            // Turns at most deltaTime * rotationSpeed degrees per call; at 360 and 0.5 s that is
            // 180 degrees.
            return Quaternion.RotateTowards(currentRotation, targetRotation, (deltaTime * rotationSpeed));
        }

        public static Quaternion GetTargetLookRotation(Vector3 currentPosition, Vector3 targetPosition, Quaternion currentRotation)
        {
            // Calculate the desired velocity
            var diff = (targetPosition - currentPosition);
            // The height difference is dropped so the agent only turns around the vertical axis.
            diff.y = 0;

            var forward = currentRotation * Vector3.forward;
            // A squared horizontal distance under 0.01 means closer than 0.1 units. In that case
            // the current facing is kept instead of normalizing a tiny or zero vector.
            var lookDirection = (diff.sqrMagnitude < 0.01f) ? forward : diff.normalized;

            // Flattened again because the kept forward vector may be tilted.
            lookDirection.y = 0;
            return Quaternion.LookRotation(lookDirection);
        }
    }
}
