/*
 * Moves an enemy in one of two modes: a KinematicCharacterMotor that calls back into this class
 * each physics step, or a physics-driven Rigidbody push started by RigidbodyForceMoveStart.
 * StartNavigation only queues a navigator. The Update subscription later finalizes the outgoing
 * navigator and starts the queued one. The motor callbacks then take velocity from the current
 * navigator and rotation from a rotator, or else from the navigator. External forces pile up
 * between steps and are added to one step's velocity. Freezing switches off the motor and its
 * capsule, and the remaining helpers answer ground and capsule-cast queries and publish motor
 * movement hits.
 */
using System;
using KinematicCharacterController;
using Pathfinding;
using UnityEngine;
using UniRx;
using UniRx.Triggers;
using Unity.Mathematics;
using Zenject;

namespace Gardador.SBW
{
    [DefaultExecutionOrder(-1)]
    [RequireComponent(typeof(Rigidbody))]
    public class EnemyLocomotor : MonoBehaviour, ILocomotorAgent, ILocomotorState, IEnemyAgentNavigationExecuter, IEnemyRotateExecuter, ICharacterController, IEnemyMovementHitObservable, IEnemyExternalForceAdder
    {
        /// <summary>
        /// Passed to the path tracer as its rotation speed and to rotators on each UpdateRotation.
        /// </summary>
        [SerializeField] private float rotationSpeed = 360f;
        /// <summary>
        /// Damps airborne velocity in ApplyGravity by the factor 1/(1 + Drag·dt); with 0.1 and dt
        /// 0.02 that is about 0.998 per step.
        /// </summary>
        [SerializeField] private float Drag = 0.1f;
        [SerializeField] private Vector3 Gravity = new Vector3(0, -30, 0);
        /// <summary>
        /// When true, StartFitGround snaps the body onto ground found by capsule casts reaching up
        /// to 30 units below.
        /// </summary>
        [SerializeField] private bool startFitToGround = true;
        /// <summary>
        /// The cast helpers read radius, height and center from this as a CapsuleCollider, so it
        /// needs to be one.
        /// </summary>
        [SerializeField] private Collider bodyCollider;
        [SerializeField] private LayerMask bodyCollideLayer;
        /// <summary>
        /// Copied into the default navigator on every StopNavigation, where it zeroes velocity
        /// instead of applying gravity.
        /// </summary>
        [SerializeField] private bool ignoreGravity;

        private Rigidbody rb;
        /// <summary>
        /// Given to the path tracer only when StopAllLocomotionBehavior runs, so SetDefaultSpeed
        /// takes effect on the next reset.
        /// </summary>
        private float defaultSpeed = 4.0f;
        private KinematicCharacterMotor motor;
        private RichPathTracer pathTracer;
        private Seeker seeker;
        private bool freezing = false;
        /// <summary>
        /// Only stored and reported here; StartFitGround and StartFreeze set it to true.
        /// </summary>
        private bool enableHibernation = true;

        // Rigidbody制御用
        private Vector3 rigidbodyForce;
        private bool isUnderRigidbodyForce;
        /// <summary>
        /// One-shot flag: the first FixedUpdate in force mode consumes it to hand the body over
        /// from the motor to the Rigidbody.
        /// </summary>
        private bool startRigidbodyForceThisFrame;
        private bool rigidbodyForceEnableSpeedLimit = true;
        private bool rigidbodyForceEnableBodyCollider;
        /// <summary>
        /// Refreshed each FixedUpdate in force mode by RaycastToGround; while that mode lasts,
        /// Grounded reports this instead of the motor status.
        /// </summary>
        private bool underRigidbodyForceHitGround;
        
        // nearest
        private NNConstraint nnConstraint = new NNConstraint();
        
        // rotate
        private IEnemyRotator currentRotator;
        
        /// <summary>
        /// The velocity the motor passed into UpdateVelocity, before this step's navigator result;
        /// Velocity reports it outside force mode.
        /// </summary>
        private Vector3 motorVelocity;

        // navigator
        private IEnemyAgentNavigator currentNavigator;
        /// <summary>
        /// A non-null value means a swap is pending for the next Update; StopNavigation overwrites
        /// it, so a queued navigator can be dropped without ever starting.
        /// </summary>
        private IEnemyAgentNavigator nextNavigator;
        /// <summary>
        /// Queued by StopNavigation; it holds horizontal velocity at zero and only applies gravity.
        /// </summary>
        private readonly DefaultNavigator defaultNavigator = new();

        /// <summary>
        /// Signed yaw rate from the latest UpdateRotation; teleports and SetRotation reset it to
        /// zero.
        /// </summary>
        private float rotateVelocity;

        // ext
        private Vector3 externalForce;

        /// <summary>
        /// A single instance is reused for every hit and its collider is cleared right after
        /// OnNext, so subscribers must read it during the callback.
        /// </summary>
        private EnemyMovementHitReport movementHitReport = new();
        private Subject<IEnemyMovementHitReport> onMovementHit = new();

        /// <summary>
        /// False while frozen or under Rigidbody force; the motor callbacks then skip navigation
        /// and output zero velocity.
        /// </summary>
        public bool CanMove => !freezing && !isUnderRigidbodyForce;
        public bool Freezing => freezing;

        public bool Grounded
        {
            get
            {
                if (isUnderRigidbodyForce)
                {
                    return underRigidbodyForceHitGround;
                }

                return motor.GroundingStatus.IsStableOnGround;
            }
        }

        public LayerMask CollidableLayers
        {
            get => motor.CollidableLayers;
            set => motor.CollidableLayers = value;
        }

        IObservable<IEnemyMovementHitReport> IEnemyMovementHitObservable.OnMovementHit()
        {
            return onMovementHit;
        }

        /// <summary>
        /// Deferred: the navigator is started on the next Update, not here.
        /// </summary>
        public void StartNavigation(IEnemyAgentNavigator navigator)
        {
            nextNavigator = navigator;
        }

        /// <summary>
        /// Finalizes the current navigator right away and clears it, so the next Update swap finds
        /// no current navigator and does not finalize it a second time.
        /// </summary>
        public void StopNavigation()
        {
            nextNavigator = defaultNavigator;
            defaultNavigator.IgnoreGravity = ignoreGravity;

            if (currentNavigator != null)
            {
                currentNavigator.NavigationFinalize(this);
                currentNavigator = null;
            }
        }
        
        /// <summary>
        /// Summed until the next UpdateVelocity that runs with CanMove, which adds the total once
        /// and resets it.
        /// </summary>
        void IEnemyExternalForceAdder.AddExternalForce(Vector3 force)
        {
            externalForce += force;
        }

        /// <summary>
        /// Registers this object as the motor's controller, so the motor drives its
        /// ICharacterController callbacks; needs RichPathTracer, Seeker and KinematicCharacterMotor
        /// on the same object.
        /// </summary>
        private void Awake()
        {
            rb = GetComponent<Rigidbody>();
            pathTracer = GetComponent<RichPathTracer>();
            seeker = GetComponent<Seeker>();
            motor = GetComponent<KinematicCharacterMotor>();

            motor.CharacterController = this;
        }

        /// <summary>
        /// Snaps the motor to the fitted or current position with interpolation bypassed.
        /// </summary>
        public void StartFitGround()
        {
            enableHibernation = true;

            if (startFitToGround)
            {
                var startPosition = CalculateGroundPosition(transform.position, 30f);
                motor.SetPosition(startPosition, true);
            }
            else
            {
                motor.SetPosition(transform.position, true);
            }
        }

        private void Start()
        {
            rb.interpolation = RigidbodyInterpolation.None;
            rb.isKinematic = true;

            // The nearest-node queries in GetNearestGround use the seeker's tags and graphs and
            // measure distance in the horizontal plane only.
            nnConstraint.tags = seeker.traversableTags;
            nnConstraint.graphMask = seeker.graphMask;
            nnConstraint.distanceXZ = true;

            // Speed cap for force mode; comparing squared magnitudes avoids a square root each
            // step.
            var maxSpeed = 15f;
            var sqrMaxSpeed = maxSpeed * maxSpeed;

            // is rigidbody force -> add force
            this.FixedUpdateAsObservable()
                .Where(_ => isUnderRigidbodyForce)
                .Subscribe(_ =>
                {
                    if (startRigidbodyForceThisFrame)
                    {
                        // The motor must stop before the Rigidbody is made dynamic, or both would
                        // move the transform.
                        motor.enabled = false;

                        startRigidbodyForceThisFrame = false;

                        rb.position = transform.position;
                        rb.rotation = transform.rotation;

                        rb.isKinematic = false;
                        bodyCollider.enabled = rigidbodyForceEnableBodyCollider;

                        rb.interpolation = RigidbodyInterpolation.Interpolate;
                        // A VelocityChange of force minus current velocity sets the velocity to
                        // exactly rigidbodyForce: a velocity of (2,0,0) with force (0,5,0) gives a
                        // change of (-2,5,0) and a result of (0,5,0).
                        rb.AddForce(rigidbodyForce + rb.velocity * -1f, ForceMode.VelocityChange);
                    }

                    if (rigidbodyForceEnableSpeedLimit)
                    {
                        var rbVelocity = rb.velocity;

                        if (rbVelocity.sqrMagnitude > sqrMaxSpeed)
                        {
                            rb.velocity = rbVelocity.normalized * maxSpeed;
                        }
                    }

                    underRigidbodyForceHitGround = RaycastToGround();
                })
                .AddTo(this);

            // navigate
            this.UpdateAsObservable().Subscribe(_ =>
            {
                // The swap finalizes before it starts, so navigators never overlap;
                // NavigationUpdate then runs in the same frame.
                if (nextNavigator != null)
                {
                    if (currentNavigator != null)
                    {
                        currentNavigator.NavigationFinalize(this);
                    }

                    currentNavigator = nextNavigator;
                    currentNavigator.NavigationStart(this);
                    nextNavigator = null;
                }

                if (currentNavigator != null)
                {
                    currentNavigator.NavigationUpdate(this);
                }
            }).AddTo(this);
            
            // initialize
            StopAllLocomotionBehavior();
        }

        private void OnDestroy()
        {
            onMovementHit.Dispose();
            movementHitReport.Dispose();
        }

        public bool IsFrozen => freezing;

        /// <summary>
        /// Idempotent; it resets all locomotion first, then disables the motor and capsule, and
        /// leaves the Rigidbody kinematic so nothing moves the body.
        /// </summary>
        public void StartFreeze()
        {
            if (freezing)
            {
                return;
            }

            freezing = true;
            StopAllLocomotionBehavior();
            SetEnableHibernation(true);

            // KinematicCharacterControllerをオフにする
            motor.enabled = false;
            motor.Capsule.enabled = false;

            // rigidbodyの移動無効
            rb.isKinematic = true;
            rb.interpolation = RigidbodyInterpolation.None;
        }

        /// <summary>
        /// Re-enables the capsule and motor only; navigation stays at the default navigator queued
        /// by StartFreeze.
        /// </summary>
        public void StopFreeze()
        {
            if (!freezing)
            {
                return;
            }

            motor.Capsule.enabled = true;
            motor.enabled = true;
            freezing = false;
        }

        public void SetEnableHibernation(bool enableHibernation)
        {
            this.enableHibernation = enableHibernation;
        }

        public bool IsEnableHibernation()
        {
            return enableHibernation;
        }

        // 指定した力を1度だけ加えて移動させるモード
        public void RigidbodyForceMoveStart(Vector3 force, bool enableBodyCollider = true, bool enabledSpeedLimit = true)
        {
            StopNavigation();
            rigidbodyForceEnableBodyCollider = enableBodyCollider;
            rigidbodyForceEnableSpeedLimit = enabledSpeedLimit;
            rigidbodyForce = force;
            isUnderRigidbodyForce = true;
            startRigidbodyForceThisFrame = true;
            underRigidbodyForceHitGround = false;
        }

        /// <summary>
        /// Restores the kinematic motor mode and moves the motor to wherever physics left the
        /// Rigidbody, so control resumes from the landing spot.
        /// </summary>
        public void RigidbodyForceMoveStop()
        {
            if (!isUnderRigidbodyForce)
            {
                return;
            }

            bodyCollider.enabled = true;
            rb.isKinematic = true;
            rb.interpolation = RigidbodyInterpolation.None;
            isUnderRigidbodyForce = false;

            // characterControllerを利用するモードに移動を戻す
            motor.enabled = true;

            motor.SetPositionAndRotation(rb.position, rb.rotation, true);
        }

        public Vector3 Velocity => isUnderRigidbodyForce ? rb.velocity : motorVelocity;
        public Vector3 Position => transform.position;
        public Quaternion Rotation => transform.rotation;
        public float RotateVelocity => rotateVelocity;

        /// <summary>
        /// The order matters: force mode is ended before navigation stops, so the motor is
        /// re-enabled before the default navigator is queued.
        /// </summary>
        public void StopAllLocomotionBehavior()
        {
            RigidbodyForceMoveStop();
            StopNavigation();
            pathTracer.SetSpeed(defaultSpeed, rotationSpeed);
            StopRotate();
            rotateVelocity = 0;
            externalForce = Vector3.zero;
        }

        /// <summary>
        /// Only acts while not stably grounded: with Gravity -30 and dt 0.02, vy goes from 0 to
        /// -0.6, then times 1/1.002 to about -0.599.
        /// </summary>
        public Vector3 ApplyGravity(float deltaTime, Vector3 currentVelocity)
        {
            if (!motor.GroundingStatus.IsStableOnGround)
            {
                currentVelocity += Gravity * deltaTime;
                currentVelocity *= (1f / (1f + (Drag * deltaTime)));
            }

            return currentVelocity;
        }

        public void ForceUnground()
        {
            motor.ForceUnground();
        }

        public void SetDefaultSpeed(float speed)
        {
            defaultSpeed = speed;
        }

        /// <summary>
        /// A pending navigator is never complete; with no current navigator, completion needs no
        /// pending force start, ground contact and a speed under 0.001; otherwise the current
        /// navigator decides, and the default one always says yes.
        /// </summary>
        public bool NavigationCompleted()
        {
            if (nextNavigator != null)
            {
                return false;
            }

            if (currentNavigator == null)
            {
                if (startRigidbodyForceThisFrame)
                {
                    return false;
                }

                if (!Grounded)
                {
                    return false;
                }

                if (Velocity.sqrMagnitude > 0.000001f)
                {
                    return false;
                }

                return true;
            }

            return currentNavigator.NavigationCompleted(this);
        }

        /// <summary>
        /// Takes the nearest graph node position, then casts 1 unit down from 0.5 above it to land
        /// on the collider surface; if that misses, it returns the node position unchanged.
        /// </summary>
        public Vector3 GetNearestGround(Vector3 position)
        {
            var nearestInfo = AstarPath.active.GetNearest(position, nnConstraint);

            var rayPosition = nearestInfo.position;
            rayPosition.y += 0.5f;

            if (Physics.Raycast(new Ray(rayPosition, Vector3.down), out var hit, 1f, (int)bodyCollideLayer,
                    QueryTriggerInteraction.Ignore))
            {
                return hit.point;
            }

            return nearestInfo.position;
        }

        /// <summary>
        /// The rotator takes precedence over the navigator in UpdateRotation, and the path tracer's
        /// own turning is switched off meanwhile.
        /// </summary>
        public void StartRotate(IEnemyRotator rotator)
        {
            currentRotator = rotator;
            pathTracer.EnableRotation = false;
        }

        public void StopRotate()
        {
            currentRotator = null;
            pathTracer.EnableRotation = true;
        }

        /// <summary>
        /// Refused with an error while the motor is disabled, that is, while frozen or in force
        /// mode.
        /// </summary>
        public void TeleportPosition(Vector3 position)
        {
            if (!motor.enabled)
            {
                Debug.LogError(" KinematicCharacterMotor is Disable. Can't apply position.");
                return;
            }

            motor.SetPosition(position, true);
            rotateVelocity = 0f;
        }

        /// <summary>
        /// Keeps yaw only: Euler angles (10, 90, 5) become (0, 90, 0).
        /// </summary>
        public Quaternion GetResetRotation()
        {
            var current = Rotation.eulerAngles;
            return Quaternion.Euler(0f, current.y, 0f);
        }

        public void SetRotation(Quaternion rotation)
        {
            motor.SetRotation(rotation, true);
            rotateVelocity = 0f;
        }

        public void TeleportPositionAndRotation(Vector3 position, Quaternion rotation)
        {
            if (!motor.enabled)
            {
                Debug.LogError(" KinematicCharacterMotor is Disable. Can't apply position.");
                return;
            }

            motor.SetPositionAndRotation(position, rotation, true);
            rotateVelocity = 0;
        }

        public void ResetRotation()
        {
            SetRotation(GetResetRotation());
        }

        void ICharacterController.BeforeCharacterUpdate(float deltaTime)
        {
            if (!CanMove)
            {
                return;
            }

            if (currentNavigator != null)
            {
                currentNavigator.BeforeCharacterUpdate(this, deltaTime);
            }
        }

        /// <summary>
        /// Runs even when CanMove is false; the rate is the yaw change between forward vectors
        /// divided by dt, so a 3° turn in 0.02 s gives 150.
        /// </summary>
        void ICharacterController.UpdateRotation(ref Quaternion currentRotation, float deltaTime)
        {
            var fromRotation = currentRotation;

            if (currentRotator != null)
            {
                var rotateResult =
                    currentRotator.RotateUpdate(deltaTime, Position, currentRotation, rotationSpeed);
                currentRotation = rotateResult;
            }
            else if (currentNavigator != null)
            {
                currentRotation = currentNavigator.NavigationUpdateRotation(this, deltaTime, currentRotation);
            }

            var singAngle = Vector3.SignedAngle(fromRotation * Vector3.forward, currentRotation * Vector3.forward,
                Vector3.up);
            rotateVelocity = singAngle / deltaTime;
        }

        /// <summary>
        /// When CanMove is false it returns before clearing, so forces added during a freeze or a
        /// force push stay and are applied once movement resumes.
        /// </summary>
        void ICharacterController.UpdateVelocity(ref Vector3 currentVelocity, float deltaTime)
        {
            motorVelocity = currentVelocity;

            if (!CanMove)
            {
                currentVelocity = Vector3.zero;
                return;
            }

            if (currentNavigator != null)
            {
                currentVelocity = currentNavigator.NavigationUpdateVelocity(this, deltaTime, currentVelocity);
            }
            else
            {
                currentVelocity = Vector3.zero;
            }

            // Added as a one-step velocity change after the navigator result, so gravity and drag
            // from ApplyGravity do not act on it this step.
            currentVelocity = currentVelocity + externalForce;
            externalForce = Vector3.zero;
        }

        void ICharacterController.AfterCharacterUpdate(float deltaTime)
        {
        }

        bool ICharacterController.IsColliderValidForCollisions(Collider coll)
        {
            return true;
        }

        void ICharacterController.OnGroundHit(Collider hitCollider, Vector3 hitNormal, Vector3 hitPoint,
            ref HitStabilityReport hitStabilityReport)
        {
        }

        void ICharacterController.OnMovementHit(Collider hitCollider, Vector3 hitNormal, Vector3 hitPoint,
            ref HitStabilityReport hitStabilityReport)
        {
            movementHitReport.Refresh(hitCollider, hitNormal, hitPoint);
            onMovementHit.OnNext(movementHitReport);
            movementHitReport.Clear();
        }

        void ICharacterController.ProcessHitStabilityReport(Collider hitCollider, Vector3 hitNormal, Vector3 hitPoint,
            Vector3 atCharacterPosition, Quaternion atCharacterRotation,
            ref HitStabilityReport hitStabilityReport)
        {
        }

        void ICharacterController.PostGroundingUpdate(float deltaTime)
        {
        }

        void ICharacterController.OnDiscreteCollisionDetected(Collider hitCollider)
        {
        }

        /// <summary>
        /// Uses the body layer mask and lets triggers count as hits.
        /// </summary>
        public bool CapsuleCast(Vector3 currentPosition, Vector3 dir, out RaycastHit hit, float distance)
        {
            return CapsuleCast(currentPosition, dir, out hit, distance, bodyCollideLayer, QueryTriggerInteraction.Collide);
        }

        /// <summary>
        /// The endpoints assume a Y-axis capsule: height 2 and radius 0.5 give halfLength 0.5, so
        /// the sphere centers sit 0.5 above and below center.
        /// </summary>
        public bool CapsuleCast(Vector3 currentPosition, Vector3 dir, out RaycastHit hit, float distance,
            LayerMask layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            var capsule = bodyCollider as CapsuleCollider;
            var offset = Vector3.zero;
            var center = currentPosition + capsule.center + offset;
            var halfLength = capsule.height / 2f - capsule.radius;
            var top = center + new Vector3(0f, halfLength, 0f);
            var bottom = center + new Vector3(0f, -halfLength, 0f);

            return Physics.CapsuleCast(top, bottom, capsule.radius, dir, out hit, distance, (int)layerMask,
                queryTriggerInteraction);
        }

        /// <summary>
        /// Starts one radius up and tries three casts: straight down, then 0.01 forward, then 0.01
        /// right; the result is hit height minus current height, so ground below gives a negative
        /// value, and all misses give 0 and false.
        /// </summary>
        public bool RaycastToGroundDistance(out float toGroundDistance, Vector3 currentPosition, float raycastDistance,
            LayerMask layerMask)
        {
            var castPosition = currentPosition;
            var radius = (bodyCollider as CapsuleCollider).radius;
            castPosition.y += radius;

            if (CapsuleCast(castPosition, Vector3.down, out var hit, raycastDistance, layerMask,
                    QueryTriggerInteraction.Ignore))
            {
                toGroundDistance = hit.point.y - currentPosition.y;
                return true;
            }

            var shift = transform.forward * 0.01f;
            if (CapsuleCast(castPosition + shift, Vector3.down, out hit, raycastDistance, layerMask,
                    QueryTriggerInteraction.Ignore))
            {
                toGroundDistance = hit.point.y - currentPosition.y;
                return true;
            }

            shift = transform.right * 0.01f;
            if (CapsuleCast(castPosition + shift, Vector3.down, out hit, raycastDistance, layerMask,
                    QueryTriggerInteraction.Ignore))
            {
                toGroundDistance = hit.point.y - currentPosition.y;
                return true;
            }

            toGroundDistance = 0f;
            return false;
        }

        /// <summary>
        /// Same three casts, but with the body mask and triggers counted; the y line simply sets y
        /// to the hit height, a shifted hit also moves the result by the shift, and all misses
        /// return the input.
        /// </summary>
        private Vector3 CalculateGroundPosition(Vector3 currentPosition, float raycastDistance)
        {
            var castPosition = currentPosition;
            var radius = (bodyCollider as CapsuleCollider).radius;
            castPosition.y += radius;

            if (CapsuleCast(castPosition, Vector3.down, out var hit, raycastDistance))
            {
                currentPosition.y += hit.point.y - currentPosition.y;
                return currentPosition;
            }

            var shift = transform.forward * 0.01f;
            if (CapsuleCast(castPosition + shift, Vector3.down, out hit, raycastDistance))
            {
                currentPosition += shift;
                currentPosition.y += hit.point.y - currentPosition.y;
                return currentPosition;
            }

            shift = transform.right * 0.01f;
            if (CapsuleCast(castPosition + shift, Vector3.down, out hit, raycastDistance))
            {
                currentPosition += shift;
                currentPosition.y += hit.point.y - currentPosition.y;
                return currentPosition;
            }

            return currentPosition;
        }

        /// <summary>
        /// Casts from one radius above the feet, so a hit within radius + 0.1 means ground within
        /// 0.1 under the position; with radius 0.5 the hit distance must be under 0.6.
        /// </summary>
        private bool RaycastToGround()
        {
            var castPosition = transform.position;
            var radius = (bodyCollider as CapsuleCollider).radius;
            castPosition.y += radius;

            if (Physics.Raycast(castPosition, Vector3.down, out var hit, 2f, (int)bodyCollideLayer,
                    QueryTriggerInteraction.Ignore) && hit.distance < radius + 0.1f)
            {
                return true;
            }

            if (CapsuleCast(castPosition, Vector3.down, out hit, 2f, bodyCollideLayer,
                    QueryTriggerInteraction.Ignore) && hit.distance < radius + 0.1f)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Holds one motor hit for subscribers; Clear and Dispose null only the collider, leaving
        /// normal and point stale.
        /// </summary>
        private class EnemyMovementHitReport : IEnemyMovementHitReport, IDisposable
        {
            public void Refresh(Collider hitCollider, Vector3 hitNormal, Vector3 hitPoint)
            {
                HitCollider = hitCollider;
                HitNormal = hitNormal;
                HitPoint = hitPoint;
            }

            public void Clear()
            {
                HitCollider = null;
            }

            public Collider HitCollider { get; private set; }
            public Vector3 HitNormal { get; private set; }
            public Vector3 HitPoint { get; private set; }

            public void Dispose()
            {
                Clear();
            }
        }

        /// <summary>
        /// Used between real navigators: it keeps only the vertical component and applies gravity,
        /// or returns zero when IgnoreGravity is set, and it always reports completion.
        /// </summary>
        private class DefaultNavigator : IEnemyAgentNavigator
        {
            public bool IgnoreGravity = false;

            void IEnemyAgentNavigator.NavigationStart(ILocomotorAgent agent)
            {
            }

            void IEnemyAgentNavigator.NavigationUpdate(ILocomotorAgent agent)
            {
            }

            void IEnemyAgentNavigator.NavigationFinalize(ILocomotorAgent agent)
            {
            }

            void IEnemyAgentNavigator.BeforeCharacterUpdate(ILocomotorAgent agent, float deltaTime)
            {
            }

            Vector3 IEnemyAgentNavigator.NavigationUpdateVelocity(ILocomotorAgent agent, float deltaTime,
                Vector3 currentVelocity)
            {
                if (IgnoreGravity)
                {
                    return Vector3.zero;
                }
                
                currentVelocity.x = 0;
                currentVelocity.z = 0;
                
                return agent.ApplyGravity(deltaTime, currentVelocity);
            }

            Quaternion IEnemyAgentNavigator.NavigationUpdateRotation(ILocomotorAgent agent, float deltaTime,
                Quaternion currentRotation)
            {
                return currentRotation;
            }

            bool IEnemyAgentNavigator.NavigationCompleted(ILocomotorAgent agent)
            {
                return true;
            }
        }
    }
}
