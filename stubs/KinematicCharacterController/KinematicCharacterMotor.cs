// Stand-in for KCC's motor: each fixed step calls its controller's callbacks in KCC's order and moves the transform by the rotation and velocity given; it probes below its capsule for ground (placed colliders, through the physics stand-in) and snaps and lands on it; it solves no other collisions.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;

namespace KinematicCharacterController
{
    public interface ICharacterController
    {
        void UpdateRotation(ref Quaternion currentRotation, float deltaTime);

        void UpdateVelocity(ref Vector3 currentVelocity, float deltaTime);

        void BeforeCharacterUpdate(float deltaTime);

        void PostGroundingUpdate(float deltaTime);

        void AfterCharacterUpdate(float deltaTime);

        bool IsColliderValidForCollisions(Collider coll);

        void OnGroundHit(Collider hitCollider, Vector3 hitNormal, Vector3 hitPoint, ref HitStabilityReport hitStabilityReport);

        void OnMovementHit(Collider hitCollider, Vector3 hitNormal, Vector3 hitPoint, ref HitStabilityReport hitStabilityReport);

        void ProcessHitStabilityReport(Collider hitCollider, Vector3 hitNormal, Vector3 hitPoint, Vector3 atCharacterPosition, Quaternion atCharacterRotation, ref HitStabilityReport hitStabilityReport);

        void OnDiscreteCollisionDetected(Collider hitCollider);
    }

    public struct HitStabilityReport
    {
    }

    public struct CharacterGroundingReport
    {
        public bool FoundAnyGround;
        public bool IsStableOnGround;
        public Vector3 GroundNormal;
    }

    public class KCCSettings : ScriptableObject
    {
    }

    // Simulates every enabled motor once per fixed step.
    public static class KinematicCharacterSystem
    {
        private static readonly List<KinematicCharacterMotor> motors = new List<KinematicCharacterMotor>();
        private static bool scheduled;

        static KinematicCharacterSystem()
        {
            EngineLoop.Resetting += () =>
            {
                motors.Clear();
                scheduled = false;
                Settings = null;
            };
        }

        public static KCCSettings Settings { get; set; }

        public static void EnsureCreation()
        {
            if (!scheduled)
            {
                scheduled = true;
                EngineLoop.Schedule(LoopStage.FixedUpdate, Simulate);
            }
        }

        internal static void Register(KinematicCharacterMotor motor)
        {
            EnsureCreation();
            motors.Add(motor);
        }

        internal static void Unregister(KinematicCharacterMotor motor) => motors.Remove(motor);

        private static bool Simulate()
        {
            foreach (KinematicCharacterMotor motor in motors.ToArray())
            {
                if (motor != null)
                {
                    motor.Simulate(Time.fixedDeltaTime);
                }
            }
            return true;
        }
    }

    public class KinematicCharacterMotor : MonoBehaviour
    {
        [SerializeField] private CapsuleCollider capsule;
        private CharacterGroundingReport groundingStatus;
        private bool moveRequested;
        private Vector3 movePosition;
        private float ungroundedUntil = float.NegativeInfinity;

        // Ground this far below the capsule counts as under it; the probe starts this far inside the capsule.
        private const float GroundingDistance = 0.05f;
        private const float ProbeSkin = 0.01f;
        // Ground tilted more than this is found but is not stable.
        private const float MaxStableSlopeAngle = 60f;

        public LayerMask CollidableLayers = -1;

        public Vector3 BaseVelocity;

        public ICharacterController CharacterController { get; set; }

        public Vector3 TransientPosition { get; private set; }

        public Quaternion TransientRotation { get; private set; } = Quaternion.identity;

        public CharacterGroundingReport GroundingStatus => groundingStatus;

        public Vector3 CharacterUp => TransientRotation * Vector3.up;

        public Vector3 CharacterForward => TransientRotation * Vector3.forward;

        public CapsuleCollider Capsule
        {
            get
            {
                if (capsule == null)
                {
                    capsule = GetComponent<CapsuleCollider>();
                    if (capsule == null)
                    {
                        capsule = gameObject.AddComponent<CapsuleCollider>();
                    }
                }
                return capsule;
            }
        }

        public Vector3 CharacterTransformToCapsuleCenter => Capsule.center;

        // Centres of the capsule's bottom and top hemispheres, from its height and radius.
        public Vector3 CharacterTransformToCapsuleBottomHemi => Capsule.center + Vector3.down * HemisphereOffset;

        public Vector3 CharacterTransformToCapsuleTopHemi => Capsule.center + Vector3.up * HemisphereOffset;

        private float HemisphereOffset => Mathf.Max(0f, Capsule.height * 0.5f - Capsule.radius);

        public void SetPosition(Vector3 position, bool bypassInterpolation = true)
        {
            TransientPosition = position;
            transform.position = position;
            moveRequested = false;
        }

        public void SetRotation(Quaternion rotation, bool bypassInterpolation = true)
        {
            TransientRotation = rotation;
            transform.rotation = rotation;
        }

        public void SetPositionAndRotation(Vector3 position, Quaternion rotation, bool bypassInterpolation = true)
        {
            SetPosition(position, bypassInterpolation);
            SetRotation(rotation, bypassInterpolation);
        }

        // The character goes to this position at its next update instead of moving by its velocity.
        public void MoveCharacter(Vector3 toPosition)
        {
            moveRequested = true;
            movePosition = toPosition;
        }

        public void ForceUnground(float time = 0.1f)
        {
            groundingStatus = new CharacterGroundingReport();
            ungroundedUntil = Time.fixedTime + time;
        }

        // The nearest non-trigger collider below the capsule at the transient position, within the distance, that the
        // controller accepts; its distance is negative when the capsule has sunk into it by less than the skin.
        private bool ProbeGround(float distance, out RaycastHit ground)
        {
            ground = default;
            bool found = false;
            Bounds shape = Capsule.bounds;
            Vector3 origin = shape.center + TransientPosition - transform.position + CharacterUp * ProbeSkin;
            Collider[] own = GetComponentsInChildren<Collider>(true);
            foreach (Collider collider in FindObjectsOfType<Collider>())
            {
                if (collider.IsQueryable && !collider.isTrigger && (CollidableLayers & (1 << collider.gameObject.layer)) != 0 && Array.IndexOf(own, collider) < 0
                    && Physics.CastAgainst(collider, origin, -CharacterUp, shape.extents, distance + ProbeSkin, out RaycastHit hit)
                    && (!found || hit.distance < ground.distance + ProbeSkin) && CharacterController.IsColliderValidForCollisions(collider))
                {
                    ground = hit;
                    ground.distance = hit.distance - ProbeSkin;
                    found = true;
                }
            }
            return found;
        }

        private bool IsStable(Vector3 normal) => Vector3.Angle(CharacterUp, normal) <= MaxStableSlopeAngle;

        // Grounding: ground within the grounding distance is reported, and stable ground is snapped to, unless ungrounded by force.
        private void UpdateGrounding()
        {
            groundingStatus = new CharacterGroundingReport();
            if (Time.fixedTime < ungroundedUntil || !ProbeGround(GroundingDistance, out RaycastHit ground))
            {
                return;
            }
            groundingStatus.FoundAnyGround = true;
            groundingStatus.GroundNormal = ground.normal;
            groundingStatus.IsStableOnGround = IsStable(ground.normal);
            if (groundingStatus.IsStableOnGround)
            {
                TransientPosition -= CharacterUp * ground.distance;
            }
        }

        // A move whose downward part would pass into stable ground stops on it.
        private Vector3 Land(Vector3 move)
        {
            float down = -Vector3.Dot(move, CharacterUp);
            if (down > 0f && ProbeGround(down, out RaycastHit ground) && IsStable(ground.normal))
            {
                move += CharacterUp * (down - Math.Max(0f, ground.distance));
            }
            return move;
        }

        private void OnEnable()
        {
            TransientPosition = transform.position;
            TransientRotation = transform.rotation;
            KinematicCharacterSystem.Register(this);
        }

        private void OnDisable()
        {
            KinematicCharacterSystem.Unregister(this);
        }

        // Grounding is probed before the rotation and velocity updates, as in KCC.
        internal void Simulate(float deltaTime)
        {
            ICharacterController controller = CharacterController;
            if (controller == null)
            {
                return;
            }
            controller.BeforeCharacterUpdate(deltaTime);
            UpdateGrounding();
            controller.PostGroundingUpdate(deltaTime);
            Quaternion rotation = TransientRotation;
            controller.UpdateRotation(ref rotation, deltaTime);
            TransientRotation = rotation;
            Vector3 velocity = BaseVelocity;
            controller.UpdateVelocity(ref velocity, deltaTime);
            BaseVelocity = velocity;
            TransientPosition = moveRequested ? movePosition : TransientPosition + Land(BaseVelocity * deltaTime);
            moveRequested = false;
            transform.SetPositionAndRotation(TransientPosition, TransientRotation);
            controller.AfterCharacterUpdate(deltaTime);
        }
    }
}
