/*
 * Drives the player's kinematic character motor through its callback interface. It turns
 * camera-relative stick input into ground or air velocity, jumps and rotation. Update converts the
 * input each frame, and the motor calls back into the rotation, velocity and before/after update
 * methods. A state value selects the velocity rule: locomotion, gravity only, frozen, or a fixed
 * base velocity. External pushes collect between motor updates and are cleared after each velocity
 * pass. It also pushes a held object out of geometry before each update, and afterwards sweeps the
 * capsule from its last position to keep it from passing through field walls.
 */
using KinematicCharacterController;
using UniRx;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    public class PlayerCharacterController : MonoBehaviour, ICharacterController, IForceApplicible
    {

        [SerializeField] private KinematicCharacterMotor motor;
        [SerializeField] private PlayerHolder holder;
        [SerializeField] private LayerMask holdObjDetectMask;
        /// <summary>
        /// Easing factor per physics step for moving the held object to its hold offset: 4 ×
        /// fixedDeltaTime, e.g. 0.08 at 0.02 s.
        /// </summary>
        private readonly float HoldablePositionLerpSpeed = 4f;

        [Inject] IPlayerGamingInput input;
        [Inject] IPlayerParameters parameters;
        [Inject] IPlayerCamera playerCamera;

        /// <summary>
        /// Selects the velocity rule in UpdateVelocity; rotation follows input only in Locomotion.
        /// </summary>
        private readonly ReactiveProperty<State> state
            = new ReactiveProperty<State>(State.Locomotion);

        /// <summary>
        /// Shared by the held-object and penetration overlap queries; each query considers at most
        /// 8 colliders.
        /// </summary>
        private readonly Collider[] overlapColliders = new Collider[8];
        private readonly RaycastHit[] holdObjHits = new RaycastHit[8];

        private readonly RaycastHit[] sweepHits = new RaycastHit[8];

        /// <summary>
        /// Start point of the wall sweep; the sweep itself updates it, and so do SetPosition and
        /// SetEnable.
        /// </summary>
        private Vector3 previousPosition;

        private Vector3 moveInputVector;
        private Vector3 lookInputVector;

        private float jumpPreGroundingGraceTime;
        private float jumpPostGroundingGraceTime;
        private bool isJumpRequested;
        private bool isJumpedThisFrame;
        private bool isJumpConsumed;
        private float timeSinceLastAbleToJump = 0f;
        private float timeSinceJumpReqested = Mathf.Infinity;
        /// <summary>
        /// Accumulated by AddExternalForce and zeroed at the end of every UpdateVelocity, so a push
        /// lasts one motor update. The acceleration part is applied only in the airborne branches.
        /// </summary>
        private Vector3 externalVelocity;
        private Vector3 externalAccelerationInAir;

        /// <summary>
        /// While positive, this overrides vertical locomotion velocity and forces ungrounding on
        /// every update until it is set to zero or below.
        /// </summary>
        private float jumpVelocity;
        private bool IsOnJumping => jumpVelocity > 0f;

        private Vector3 locomotionVelocity;
        private Vector3 gravityOnlyVelocity;
        private Vector3 baseVelocity;

        public Vector3 Gravity => Physics.gravity * parameters.GravityMultiplier;
        public float Radius => motor.Capsule.radius;
        public float Height => motor.Capsule.height;
        public float HorizontalSpeed => horizontalSpeed;
        public Vector3 Velocity => motor.BaseVelocity;

        private float horizontalSpeed;

        public bool IsGrounded => motor.GroundingStatus.IsStableOnGround;
        public Vector3 GroundNormal => motor.GroundingStatus.GroundNormal;

        /// <summary>
        /// Restores the Player layer and rebuilds the motor's collidable mask from the physics
        /// collision matrix.
        /// </summary>
        public void Reset()
        {
            gameObject.layer = LayerMask.NameToLayer("Player");
            UpdateCollidableLayer(gameObject.layer);
        }

        /// <summary>
        /// Switches to the BlockFieldOnly layer and rebuilds the mask, so the motor collides only
        /// with what the matrix lets that layer hit.
        /// </summary>
        public void Dead()
        {
            gameObject.layer = LayerMask.NameToLayer("BlockFieldOnly");
            UpdateCollidableLayer(gameObject.layer);
        }

        /// <summary>
        /// Seeds the new state's velocity only on an actual change: Locomotion starts from rest,
        /// GravityOnly keeps the current motor velocity and Ignore starts from zero. Setting the
        /// same state again keeps its velocity.
        /// </summary>
        public void SetState(State state)
        {
            if (this.state.Value != state)
            {
                switch (state)
                {
                    case State.Locomotion:
                        locomotionVelocity = Vector3.zero;
                        break;
                    case State.GravityOnly:
                        gravityOnlyVelocity = motor.BaseVelocity;
                        break;
                    case State.Ignore:
                        baseVelocity = Vector3.zero;
                        break;
                }
            }
            this.state.Value = state;
        }

        /// <summary>
        /// Re-enabling snaps the motor to its transform, which also resets the sweep origin, and
        /// clears velocity; disabling turns the capsule into a trigger.
        /// </summary>
        public void SetEnable(bool isEnable)
        {
            if (isEnable)
            {
                SetPosition(motor.transform.position);
                SetRotation(motor.transform.rotation);
                motor.BaseVelocity = Vector3.zero;
                motor.Capsule.isTrigger = false;
            }
            else
            {
                motor.Capsule.isTrigger = true;
            }

            motor.enabled = isEnable;
        }

        public void SetPosition(Vector3 position)
        {
            motor.SetPosition(position, true);
            previousPosition = position;
        }

        public void SetRotation(Quaternion rotation)
        {
            motor.SetRotation(rotation, true);
        }

        /// <summary>
        /// Only opens a request. LocomotionUpdateVelocity consumes it, or AfterCharacterUpdate
        /// drops it once it is older than the pre-grounding grace time.
        /// </summary>
        public void RequestJump()
        {
            timeSinceJumpReqested = 0f;
            isJumpRequested = true;
        }

        /// <summary>
        /// Writes to the current state's own velocity so the next update continues from it. In
        /// Freeze only the motor's velocity is set, and UpdateVelocity then zeroes it.
        /// </summary>
        public void SetVelocity(Vector3 v)
        {
            switch (state.Value)
            {
                case State.Locomotion:
                    locomotionVelocity = v;
                    break;
                case State.GravityOnly:
                    gravityOnlyVelocity = v;
                    break;
                case State.Ignore:
                    baseVelocity = v;
                    break;
            }
            motor.BaseVelocity = v;
        }

        public void SetJumpVelocity(float velocity)
        {
            jumpVelocity = velocity;
        }

        public void AddExternalForce(Vector3 velocity, Vector3 acceleration)
        {
            externalVelocity += velocity;
            externalAccelerationInAir += acceleration;
        }

        public void UpdateRotation(ref Quaternion currentRotation, float deltaTime)
        {
            // The blend 1 − e^(−k·dt) does not depend on frame rate: e.g. sharpness 10 and dt 0.02
            // turn about 18% of the way toward the input per update.
            if (state.Value == State.Locomotion && lookInputVector != Vector3.zero && parameters.OrientationSharpness > 0f)
            {
                // スムーズに回転する
                Vector3 smoothedLookInputDirection = Vector3.Slerp(motor.CharacterForward, lookInputVector, 1 - Mathf.Exp(-parameters.OrientationSharpness * deltaTime)).normalized;
                currentRotation = Quaternion.LookRotation(smoothedLookInputDirection, motor.CharacterUp);
            }
        }

        public void UpdateVelocity(ref Vector3 currentVelocity, float deltaTime)
        {
            // External velocity is capped at length 16: e.g. (20, 0, 15), length 25, becomes
            // (12.8, 0, 9.6).
            var sqr = externalVelocity.sqrMagnitude;
            if (sqr > 0f)
            {
                float max = 16f;
                if (sqr > max * max)
                {
                    externalVelocity = externalVelocity.normalized * max;
                }
            }
            switch (state.Value)
            {
                case State.Locomotion:
                    currentVelocity = LocomotionUpdateVelocity(deltaTime) + externalVelocity;
                    break;
                case State.GravityOnly:
                    currentVelocity = OnlyGravityUpdateVelocity(deltaTime) + externalVelocity;
                    break;
                // Freeze ignores external velocity, but that velocity is still cleared below.
                case State.Freeze:
                    currentVelocity = Vector3.zero;
                    break;
                case State.Ignore:
                    currentVelocity = baseVelocity + externalVelocity;
                    break;
            }

            externalVelocity = Vector3.zero;
            externalAccelerationInAir = Vector3.zero;
            // Horizontal speed drops the y component, e.g. velocity (3, 5, 4) gives 5.
            horizontalSpeed = Vector3.Scale(new Vector3(1, 0, 1), currentVelocity).magnitude;
        }

        /// <summary>
        /// Runs only while holding: the held object eases toward its hold offset, then is pushed
        /// out of overlapping geometry in up to 3 passes.
        /// </summary>
        public void BeforeCharacterUpdate(float deltaTime)
        {
            if (holder.IsHolding == false)
            {
                return;
            }

            var holdObj = holder.HoldObj;
            var prevPos = holdObj.FieldObject.transform.localPosition;
            // The target local position is the negated hold offset.
            var nextPos = -holdObj.HoldOffset;
            holdObj.FieldObject.transform.localPosition =
                Vector3.Lerp(
                    prevPos,
                    nextPos,
                    HoldablePositionLerpSpeed * Time.fixedDeltaTime
                );

            var col = holder.HoldObj.Collider;
            var startPos = holder.HoldObj.FieldObject.transform.position;
            var pos = startPos;
            var radius = holder.HoldObj.Radius;
            var additionalPushBack = 0.01f;
            var iteration = 3;
            for (int i = 0; i < iteration; i++)
            {
                var overlap = Physics.OverlapSphereNonAlloc(
                    pos,
                    radius,
                    overlapColliders,
                    holdObjDetectMask,
                    QueryTriggerInteraction.Ignore
                );

                // No overlap on the first pass means nothing to resolve, so nothing moves. Later
                // passes still run when clear, adding zero.
                if (i <= 0 && overlap <= 0)
                {
                    return;
                }

                var offset = Vector3.zero;
                for (int j = 0; j < overlap; j++)
                {
                    var t = overlapColliders[j].transform;

                    if (Physics.ComputePenetration(
                        col,
                        pos,
                        Quaternion.identity,
                        overlapColliders[j],
                        t.position,
                        t.rotation,
                        out var direction,
                        out var distance
                    ))
                    {
                        // Each penetration adds its depth plus 1 cm, so the next pass starts
                        // slightly clear of that collider.
                        offset += direction * (distance + additionalPushBack);
                    }
                }

                pos += offset;
            }

            // The vertical part of the total push moves only the held object, while the horizontal
            // part moves the character through the motor.
            var pushBack = pos - startPos;
            holdObj.FieldObject.transform.position += Vector3.up * pushBack.y;
            pushBack.y = 0f;
            motor.MoveCharacter(motor.TransientPosition + pushBack);
        }

        public void PostGroundingUpdate(float deltaTime)
        {
        }

        public void AfterCharacterUpdate(float deltaTime)
        {
            // ジャンプ入力のクリア
            if (isJumpRequested && timeSinceJumpReqested > jumpPreGroundingGraceTime)
            {
                isJumpRequested = false;
            }

            // Landing restores the jump, unless it was spent this frame, and resets the airborne
            // timer that the post-grounding grace time is checked against.
            if (motor.GroundingStatus.IsStableOnGround)
            {
                // ジャンプ可能時間のリセット
                if (!isJumpedThisFrame)
                {
                    isJumpConsumed = false;
                }
                timeSinceLastAbleToJump = 0f;
            }
            else
            {
                timeSinceLastAbleToJump += deltaTime;
            }

            // Runs last so it corrects the motor's final position for this update.
            FixCharacterCollisionsSweep();
        }

        public bool IsColliderValidForCollisions(Collider coll)
        {
            // Every collider counts for collisions; filtering comes only from the collidable layer
            // mask.
            return true;
        }

        public void OnGroundHit(Collider hitCollider, Vector3 hitNormal, Vector3 hitPoint, ref HitStabilityReport hitStabilityReport)
        {
        }

        public void OnMovementHit(Collider hitCollider, Vector3 hitNormal, Vector3 hitPoint, ref HitStabilityReport hitStabilityReport)
        {
        }

        public void ProcessHitStabilityReport(Collider hitCollider, Vector3 hitNormal, Vector3 hitPoint, Vector3 atCharacterPosition, Quaternion atCharacterRotation, ref HitStabilityReport hitStabilityReport)
        {
        }

        public void OnDiscreteCollisionDetected(Collider hitCollider)
        {
        }

        /// <summary>
        /// Sums the penetration of the capsule at the given pose against up to 8 overlapping
        /// colliders on the mask. It returns the sum and moves nothing.
        /// </summary>
        public Vector3 GetResolvePenetrationOffset(Vector3 position, Quaternion rotation, LayerMask layerMask)
        {
            var ret = Vector3.zero;
            var (top, center, bottom) = GetCapsulePoint(position, rotation);
            
            var checkSize = top;
            var overlap = Physics.OverlapCapsuleNonAlloc(
                bottom,
                checkSize,
                Radius,
                overlapColliders,
                layerMask,
                QueryTriggerInteraction.Ignore
            );
                    
            for(int i = 0; i < overlap; i++)
            {
                if (Physics.ComputePenetration(
                    motor.Capsule,
                    position,
                    rotation,
                    overlapColliders[i],
                    overlapColliders[i].transform.position,
                    overlapColliders[i].transform.rotation,
                    out var direction,
                    out var distance
                ))
                {
                    ret +=  direction * distance;
                }
            }
            
            return ret;
        }

        private void Awake()
        {
            motor.CharacterController = this;
        }

        private void Update()
        {
            // キャラクターのスムーズな回転のために，入力をワールド座標からカメラに対する相対位置に変換．

            var move = input.MoveDirection.Value;

            // Stick input is clamped to length 1, then rotated by the camera's heading projected
            // onto the character's up plane.
            Vector3 mv = new Vector3(move.x, 0f, move.y);
            mv = Vector3.ClampMagnitude(mv, 1f);
            Quaternion cameraPlanarRotation = playerCamera.Camera.transform.rotation;
            Vector3 cameraPlanarDirection = Vector3.ProjectOnPlane(cameraPlanarRotation * Vector3.forward, motor.CharacterUp).normalized;
            // A camera looking straight along the up axis projects forward to zero, so the
            // camera's up vector supplies the heading instead.
            if (cameraPlanarDirection.sqrMagnitude == 0f)
            {
                cameraPlanarDirection = Vector3.ProjectOnPlane(cameraPlanarRotation * Vector3.up, motor.CharacterUp).normalized;
            }
            Quaternion cameraPlanarRot = Quaternion.LookRotation(cameraPlanarDirection, motor.CharacterUp);
            moveInputVector = cameraPlanarRot * mv;
            // Zero input gives a zero look vector, which UpdateRotation treats as no turn.
            lookInputVector = moveInputVector.normalized;
        }

        private void OnDestroy()
        {
            state.Dispose();
            input = null;
            parameters = null;
            playerCamera = null;
            motor = null;
            holder = null;
        }

        /// <summary>
        /// レスキューモードの重力移動専用の速度を算出し，返す
        /// </summary>
        /// <param name="deltaTime"></param>
        /// <returns></returns>
        private Vector3 OnlyGravityUpdateVelocity(float deltaTime)
        {
            // Stable ground cancels the accumulated gravity velocity, horizontal part included, so
            // this state comes to rest on landing.
            if (motor.GroundingStatus.IsStableOnGround)
            {
                gravityOnlyVelocity = Vector3.zero;
            }
            else
            {
                gravityOnlyVelocity += (Gravity + externalAccelerationInAir) * deltaTime;
            }
            return gravityOnlyVelocity;
        }

        /// <summary>
        /// インゲームモード用の速度を算出し，返す
        /// </summary>
        /// <param name="deltaTime"></param>
        /// <returns></returns>
        private Vector3 LocomotionUpdateVelocity(float deltaTime)
        {
            // Ground branch, used while grounded and not jumping: velocity follows the ground
            // slope and eases toward the target with the same exponential blend as rotation.
            if (motor.GroundingStatus.IsStableOnGround && !IsOnJumping)
            {
                locomotionVelocity.y = 0f;

                // 地面に沿った方向の速度を算出．
                Vector3 effectiveGroundNormal = motor.GroundingStatus.GroundNormal;
                // Crossing input with up, then the ground normal with that side vector, tilts the
                // input onto the slope plane; its length is then restored from the input
                // magnitude.
                Vector3 inputRight = Vector3.Cross(moveInputVector, motor.CharacterUp);
                Vector3 reorientedInput = Vector3.Cross(effectiveGroundNormal, inputRight).normalized * moveInputVector.magnitude * parameters.MoveSpeed.Value;
                // 移動開始／停止時はスムーズに速度変化させる．
                locomotionVelocity = Vector3.Lerp(locomotionVelocity, reorientedInput, 1 - Mathf.Exp(-parameters.MovementSharpness * deltaTime));
            }
            else
            {
                // Air branch: horizontal velocity moves toward the input target at a fixed
                // acceleration, however far off it is, then gravity and external acceleration are
                // added.
                Vector3 distance = moveInputVector * parameters.MoveSpeed.Value - locomotionVelocity;
                distance.y = 0;

                // 宙を蹴る感じ
                locomotionVelocity += distance.normalized * parameters.AirAccelerationSpeed * deltaTime;
                locomotionVelocity += (Gravity + externalAccelerationInAir) * deltaTime;
            }

            // ジャンプ処理
            isJumpedThisFrame = false;
            timeSinceJumpReqested += deltaTime;
            if (isJumpRequested)
            {
                // A request is accepted while grounded, or within the post-grounding grace time
                // after leaving ground, and only once per grounding. Accepting it only ungrounds
                // the motor; the upward speed comes from jumpVelocity.
                if (!isJumpConsumed && ((motor.GroundingStatus.IsStableOnGround || timeSinceLastAbleToJump <= jumpPostGroundingGraceTime)))
                {
                    // 接地より速く移動すると，離陸した不具合の解消を試みる．
                    motor.ForceUnground(0.1f);
                    isJumpRequested = false;
                    isJumpConsumed = true;
                    isJumpedThisFrame = true;
                }
            }

            if (IsOnJumping)
            {
                locomotionVelocity = new Vector3(locomotionVelocity.x, jumpVelocity, locomotionVelocity.z);
                // 高速でも接地バグ起きる既存ジャンプ回避策
                motor.ForceUnground(0.1f);
            }

            return locomotionVelocity;
        }

        private void UpdateCollidableLayer(int layer)
        {
            LayerMask an = new LayerMask();
            // Covers all 32 layers, adding each one the physics matrix lets this layer collide
            // with.
            for (int i = 0; i < 32; i++)
            {
                // true: 衝突しない
                if (!Physics.GetIgnoreLayerCollision(layer, i))
                {
                    an |= 1 << i;
                }
            }
            motor.CollidableLayers = an;
        }

        /// <summary>
        /// フィールド壁の抜け防止
        /// </summary>
        private void FixCharacterCollisionsSweep()
        {
            // Only the FieldWall layer is swept.
            var wallLayer = 1 << LayerMask.NameToLayer("FieldWall");
            var radius = motor.Capsule.radius;
            var deltaPosition = motor.TransientPosition - previousPosition;
            var direction = deltaPosition.normalized;
            var distance = deltaPosition.magnitude;

            var (top, center, bottom) = GetCapsulePoint(previousPosition, motor.TransientRotation);

            // The capsule is cast from the bottom hemisphere point to the top one at the previous
            // pose, along this update's movement.
            var origin = top;
            var checkSize = bottom;

            // 移動しない -NaN を防ぐ
            if (deltaPosition.sqrMagnitude <= 0.0001f)
            {
                // Returning before previousPosition is updated lets moves under 1 cm (squared
                // length 0.0001) add up until the sweep runs.
                return;
            }

            // previousPosition から TransientPosition に向けて Sweep し、
            // 当たった場合は Motor の位置を当たった直後に文字を戻す

            int overlaps = 0;
            var sweep = Physics.CapsuleCastNonAlloc(
                checkSize, 
                origin, 
                radius, 
                direction, 
                sweepHits, 
                distance + 0.002f,
                wallLayer,
                QueryTriggerInteraction.Ignore
            );
            
            var hit = new RaycastHit();
            var closestDistance = Mathf.Infinity;
                            
            overlaps = sweep;
            // Hits at zero or negative distance after the correction are removed by moving the
            // last valid entry into their slot; the nearest remaining hit is kept.
            for (int i = sweep - 1; i >= 0; i--)
            {
                // レイを2mm延ばしてスィープさせて判定させることで
                // 誤差ゼロ距離の当たり判定を検出できるようにする
                sweepHits[i].distance -= 0.002f;
            
                var h = sweepHits[i];

                var hitDistance = h.distance;
                if (hitDistance <= 0)
                {
                    overlaps--;
                    if (i < overlaps)
                    {
                        sweepHits[i] = sweepHits[overlaps];
                    }
                    continue;
                }
                if (hitDistance < closestDistance)
                {
                    hit = h;
                    closestDistance = hitDistance;
                }
            }

            if (0 < overlaps)
            {
                // The slide starts at the hit point moved 2mm out along the wall's normal, so the
                // next sweep still finds the wall instead of dropping it as a zero-distance hit.
                var newPosition = previousPosition + direction * closestDistance + hit.normal * 0.002f;
                var projectDirection = Vector3.ProjectOnPlane(direction, hit.normal);
                // The distance left after the hit slides along the wall plane: e.g. moving 0.5
                // with a hit at 0.3 slides 0.2 along the wall.
                var distanceRemaining = distance - closestDistance;
                newPosition += projectDirection.normalized * distanceRemaining;
                motor.SetPosition(newPosition);
            }

            // The next sweep starts from wherever the motor ended up, whether corrected or not.
            previousPosition = motor.TransientPosition;
        }

        /// <summary>
        /// Bottom and top hemisphere offsets are rotated with the pose; the center offset is not.
        /// </summary>
        private (Vector3 top, Vector3 center, Vector3 bottom) GetCapsulePoint(Vector3 position, Quaternion rotation)
        {
            var center = position + motor.CharacterTransformToCapsuleCenter;
            var bottom = position + rotation * motor.CharacterTransformToCapsuleBottomHemi;
            var top = position + rotation * motor.CharacterTransformToCapsuleTopHemi;

            return (top, center, bottom);
        }

        /// <summary>
        /// Velocity rules for UpdateVelocity: Freeze holds still, and Ignore replays a fixed base
        /// velocity plus external pushes.
        /// </summary>
        public enum State
        {
            Locomotion,
            GravityOnly,
            Freeze,
            Ignore
        }
    }
}
