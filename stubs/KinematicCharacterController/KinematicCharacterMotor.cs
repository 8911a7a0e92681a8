// Stand-in for KCC's motor: each fixed step calls its controller's callbacks in KCC's order and moves the transform by the rotation and velocity given; it solves no collisions and finds no ground.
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

        // Grounding is probed before the rotation and velocity updates; with no collision solving no ground is found.
        internal void Simulate(float deltaTime)
        {
            ICharacterController controller = CharacterController;
            if (controller == null)
            {
                return;
            }
            controller.BeforeCharacterUpdate(deltaTime);
            groundingStatus = new CharacterGroundingReport();
            controller.PostGroundingUpdate(deltaTime);
            Quaternion rotation = TransientRotation;
            controller.UpdateRotation(ref rotation, deltaTime);
            TransientRotation = rotation;
            Vector3 velocity = BaseVelocity;
            controller.UpdateVelocity(ref velocity, deltaTime);
            BaseVelocity = velocity;
            TransientPosition = moveRequested ? movePosition : TransientPosition + BaseVelocity * deltaTime;
            moveRequested = false;
            transform.SetPositionAndRotation(TransientPosition, TransientRotation);
            controller.AfterCharacterUpdate(deltaTime);
        }
    }
}
