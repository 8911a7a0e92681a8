/*
 * Drives the ball's rigidbody. Kicks set velocity directly and switch the shared movement state.
 * FixedUpdate then applies accumulated gravity, ground-plane projection, a speed override and a
 * speed cap. Collision callbacks count ground contacts and sum their normals, which the next
 * FixedUpdate uses and then clears.
 */
using System;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using Zenject;
using DarkTonic.MasterAudio;

namespace Gardador.SBW
{
    public class SnowBallMovement : MonoBehaviour, IForceApplicible
    {
        [SerializeField] private Rigidbody rigidBody;
        [SerializeField] private SnowBallPhysics snowBallPhysics;
        [SerializeField, SoundGroup] private string rollingSE = "";
        [SerializeField] private SnowBallConditionContainer conditionContainer;

        [Inject] private ISnowBallParameters parameters;
        [Inject] private IHitComboUpdater hitComboUpdater;

        private readonly Subject<Unit> onKicked = new Subject<Unit>();

        private int       groundContactCount;
        private Vector3   contactNormal;
        private Vector3   gravity;
        private float     overwriteMoveSpeed;

        private SnowBallCondition Condition => conditionContainer.Condition;
        private bool IsGrounded => groundContactCount > 0;

        public Vector3 Velocity => rigidBody.velocity;

        public IObservable<Unit> OnKicked => onKicked;
        
        public void SetOverwriteMoveSpeed(float value) => overwriteMoveSpeed = value;

        public void AddExternalForce(Vector3 force, Vector3 acc)
        {
            // On top of the force itself, adds a push along its direction worth the default
            // friction times gravity over one fixed step.
            var a = force + force.normalized * parameters.DefaultFriction * parameters.Gravity.magnitude * Time.fixedDeltaTime;

            AddForce(a, ForceMode.Acceleration);
        }

        /// <summary>
        /// 速さを変えず、現在の方向とは異なる方向へ進行方向を変える
        /// </summary>
        /// <param name="direction">変更後の方向</param>
        public void ChangeDirection(Vector3 direction)
        {
            // Speed is kept and only the direction changes; a zero direction normalizes to zero
            // and stops the ball.
            rigidBody.velocity = rigidBody.velocity.magnitude * direction.normalized;
        }

        public void AddForce(Vector3 force, ForceMode forceMode)
        {
            rigidBody.AddForce(force, forceMode);
        }

        public void Stop()
        {
            rigidBody.velocity = Vector3.zero;
            rigidBody.angularVelocity = Vector3.zero;
        }

        public void MovePosition(Vector3 position)
        {
            rigidBody.MovePosition(position);
        }

        public void SetIsKinematic(bool isKinematic)
        {
            rigidBody.isKinematic = isKinematic;
        }

        public void ForwardKick(Vector3 force)
        {
            // Kicking a ball that is already blown off counts as a kick-back and restores part of
            // its health.
            if(Condition.IsOnBrowOff)
            {
                Condition.Health.Add(parameters.AddHealthRateOnKickBack * SnowBallCondition.HpMax);
            }

            Kick(force);
            Condition.SetMoveState(SnowBallMovementState.ForwardBrowOff);
            snowBallPhysics.SetBrowOff(false);

            onKicked.OnNext(Unit.Default);
        }

        public void UpperKick(Vector3 force)
        {
            Kick(force);
            Condition.SetMoveState(SnowBallMovementState.UpperBrowOff);
            // Unlike forward kicks, upper kicks mark the ball to break on hit and pass true to the
            // blow-off physics.
            Condition.SetIsBreakOnHit(true);
            snowBallPhysics.SetBrowOff(true);

            onKicked.OnNext(Unit.Default);
        }

        private void Kick(Vector3 force)
        {
            rigidBody.velocity = force;
            rigidBody.angularVelocity = Vector3.zero;
            // The kick speed becomes the override speed used while the ball is forward blown off
            // or accelerating.
            overwriteMoveSpeed = force.magnitude;

            MasterAudio.PlaySoundAndForget(rollingSE);

            hitComboUpdater.RestartComboTime();
        }

        private void Start()
        {
            rigidBody.velocity = Vector3.zero;
            rigidBody.angularVelocity = Vector3.zero;
            snowBallPhysics.SetDefault();
        }

        private void FixedUpdate()
        {
            var velocity = rigidBody.velocity;

            // 重力
            var deltaGravity = parameters.Gravity * Time.fixedDeltaTime;
            // Gravity accumulates across steps in override mode; after three airborne steps it
            // equals three steps' worth of gravity.
            gravity += deltaGravity;

            if (IsProjectOnGround())
            {
                contactNormal.Normalize();
                // On the ground, velocity is laid along the plane of the summed contact normal
                // while keeping its speed.
                velocity = Vector3.ProjectOnPlane(velocity, contactNormal).normalized * velocity.magnitude;
            }

            if (IsOverwriteMoveSpeed())
            {
                // In override mode the speed is pinned to the kick speed, and only the accumulated
                // gravity is added on top.
                velocity = velocity.normalized * overwriteMoveSpeed;
                velocity += gravity;
            }
            else
            {
                velocity += deltaGravity;
                
                // Outside override mode, gravity is applied per step and the accumulator is
                // cleared so it cannot carry into a later override.
                gravity = Vector3.zero;
            }

            rigidBody.velocity = velocity;

            // Speed is capped at MaxSpeed, comparing squared values to avoid a square root.
            if (rigidBody.velocity.sqrMagnitude > Mathf.Pow(parameters.MaxSpeed, 2))
            {
                rigidBody.velocity = rigidBody.velocity.normalized * parameters.MaxSpeed;
            }

            // 地面に触れていると重力を加算しない
            if (IsGrounded)
                gravity = Vector3.zero;

            // Contacts are reset after use because collision callbacks run after FixedUpdate and
            // refill them for the next step.
            groundContactCount = 0;
            contactNormal = Vector3.zero;
        }

        private void OnCollisionEnter(Collision other)
        {
            EvaluateCollision(other);
        }

        private void OnCollisionStay(Collision other)
        {
            EvaluateCollision(other);
        }

        void EvaluateCollision(Collision collision)
        {
            // Cos 60 degrees is 0.5, so contacts on slopes up to 60 degrees count as ground.
            var minDotProduct = Mathf.Cos(60 * Mathf.Deg2Rad);
            int count = collision.contactCount;

            for (int i = 0; i < count; i++)
            {
                var normal = collision.GetContact(i).normal;
                if (normal.y >= minDotProduct)
                {
                    groundContactCount++;
                    contactNormal += normal;
                }
            }
        }

        private bool IsOverwriteMoveSpeed()
        {
            if (Condition.IsOnAccelerate)
                return true;

            return Condition.MoveState == SnowBallMovementState.ForwardBrowOff;
        }

        private bool IsProjectOnGround()
        {
            if (!IsGrounded)
                return false;

            return Condition.IsOnBrowOff;
        }
    }
}
