/*
 * Drives a gadget forward along its own facing while it accelerates and turns at a constant yaw
 * rate for a set duration. OnStart loads the node's speed, acceleration, turn rate and duration
 * into the single reused context, hands it to the motor and finishes immediately. Each Update
 * builds on the position and rotation passed in, so the path curves as the rotation turns. For
 * example, with speed 4, acceleration 2 and a 0.5-second step, the first step moves 2 units and
 * the next one uses speed 5.
 */
using UnityEngine;
using Zenject;
using Arbor;
using Arbor.BehaviourTree;

namespace Gardador.SBW
{
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/EnemyGadgetMoveSteering")]
    public class EnemyGadgetMoveSteering : ActionBehaviour
    {
        [SerializeField]
        private FlexibleFloat rotationVelocity;
        [SerializeField]
        private FlexibleFloat forwardSpeed;
        [SerializeField]
        private FlexibleFloat forwardAcceleration;
        [SerializeField]
        private FlexibleFloat duration;

        [Inject]
        private IBallisticMotor motor;

        private BallisticContext context = new BallisticContext();

        protected override void OnStart()
        {
            base.OnStart();
            // The parameters are refreshed on every start so edits to the flexible values take
            // effect on the next run.
            context.SetParameter(duration.value, forwardSpeed.value, forwardAcceleration.value, rotationVelocity.value);
            motor.Execute(context);
        }

        protected override void OnExecute()
        {
            FinishExecute(true);
        }

        private class BallisticContext : IBallisticContext
        {
            private float forwardSpeed;
            private float forwardAcceleration;
            private float rotationVelocity;
            
            private bool arrived;
            private float elapsed;
            private float currentSpeed;
            private Vector3 startPosition;
            private float duration;
            
            public void Start(Vector3 position, Quaternion rotation)
            {
                startPosition = position;
                elapsed = 0;
                arrived = false;
                // The speed is reset to the configured start value so that a reused context does
                // not carry acceleration over from an earlier run.
                currentSpeed = forwardSpeed;
            }

            public void Update(ref BallisticResult result, float deltaTime, Vector3 position, Quaternion rotation)
            {
                elapsed += deltaTime;
                // Completion is flagged only after elapsed exceeds duration, and the frame that
                // crosses it still moves and turns.
                if (elapsed > duration)
                {
                    arrived = true;
                }
                var forward = rotation * Vector3.forward;
                // The step uses the speed from before this frame's acceleration, so the first step
                // moves at exactly forwardSpeed.
                Vector3 currentPosition = position + forward * (currentSpeed * deltaTime);
                // A negative acceleration slows the gadget down. Once the speed drops below zero,
                // later steps move it backward along its facing.
                currentSpeed += forwardAcceleration * deltaTime;
                // Multiplying on the right turns the gadget about its own up axis by
                // rotationVelocity degrees per second. For example, 90 with a 0.5-second step
                // turns it 45 degrees.
                var currentRotation = rotation * Quaternion.AngleAxis(rotationVelocity*deltaTime, Vector3.up);
                result.Position = currentPosition;
                result.Rotation = currentRotation;
            }

            public bool IsCompleted => arrived;

            public void SetParameter(float duration, float forwardSpeed, float forwardAcceleration, float rotationVelocity)
            {
                this.duration = duration;
                this.forwardSpeed = forwardSpeed;
                this.forwardAcceleration = forwardAcceleration;
                this.rotationVelocity = rotationVelocity;
            }
        }
    }
}
