/*
 * Orbits the agent horizontally around a center point, making one full turn over the configured
 * duration. OnStart registers this navigator with the injected executer and OnExecute succeeds at
 * once. The nested CirclePositionUpdater holds all orbit state. NavigationStart takes radius and
 * starting angle from the agent's position, each velocity callback advances the orbit by deltaTime
 * and turns the step into a velocity, and completion follows Arrived.
 */
using Arbor;
using Arbor.BehaviourTree;
using Gardador.SBW;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    /// 指定位置を中心に回転移動を行う
    /// </summary>
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/EnemyMoveCircle")]
    public class EnemyMoveCircle : ActionBehaviour, IEnemyAgentNavigator
    {
        [SerializeField] private FlexibleVector3 centerPosition;

        /// <summary>移動時間</summary>
        [SerializeField] private FlexibleFloat duration;

        /// <summary>進行方向への回転を行うかどうか</summary>
        [SerializeField] private FlexibleBool enableRotation = new(false);

        [Inject] IEnemyAgentNavigationExecuter navigationExecuter;

        private CirclePositionUpdater circlePositionUpdater = new();

        protected override void OnStart()
        {
            navigationExecuter.StartNavigation(this);
        }

        protected override void OnExecute()
        {
            FinishExecute(true);
        }

        void IEnemyAgentNavigator.NavigationUpdate(ILocomotorAgent agent)
        {
        }

        void IEnemyAgentNavigator.BeforeCharacterUpdate(ILocomotorAgent agent, float deltaTime)
        {
        }

        void IEnemyAgentNavigator.NavigationStart(ILocomotorAgent agent)
        {
            circlePositionUpdater.Start(agent.Position, centerPosition.value, duration.value);
        }

        Vector3 IEnemyAgentNavigator.NavigationUpdateVelocity(ILocomotorAgent agent, float deltaTime, Vector3 currentVelocity)
        {
            circlePositionUpdater.Update(deltaTime);
            // Horizontal velocity that carries the agent from the previous orbit point to the new
            // one within this step.
            var velocity = (circlePositionUpdater.Position - circlePositionUpdater.PreUpdatePosition) / deltaTime;
            // The incoming vertical speed is kept, so height is left to gravity and the orbit
            // itself stays flat.
            velocity.y = currentVelocity.y;
            return agent.ApplyGravity(deltaTime, velocity);
        }

        Quaternion IEnemyAgentNavigator.NavigationUpdateRotation(ILocomotorAgent agent, float deltaTime, Quaternion currentRotation)
        {
            if (!enableRotation.value)
            {
                return currentRotation;
            }
            var direction = circlePositionUpdater.Position - circlePositionUpdater.PreUpdatePosition;
            return Quaternion.LookRotation(direction, Vector3.up);
        }

        bool IEnemyAgentNavigator.NavigationCompleted(ILocomotorAgent agent)
        {
            return circlePositionUpdater.Arrived;
        }

        void IEnemyAgentNavigator.NavigationFinalize(ILocomotorAgent agent)
        {
        }

        /// <summary>
        /// Computes points on a horizontal circle around the center; radius and starting angle come
        /// from the start position with height ignored.
        /// </summary>
        private class CirclePositionUpdater
        {
            private float elapsed;
            private float duration;
            private Vector3 startPosition;
            private Vector3 centerPosition;

            private Vector3 currentPosition;
            private Vector3 preUpdatePosition;
            private Quaternion centerToStartRotation;
            private float radius;

            public Vector3 Position => currentPosition;
            public Vector3 PreUpdatePosition => preUpdatePosition;
            public bool Arrived { get; private set; }

            public void Start(Vector3 startPosition, Vector3 centerPosition, float duration)
            {
                Arrived = false;
                this.duration = duration;
                elapsed = 0;
                currentPosition = this.startPosition = startPosition;
                preUpdatePosition = currentPosition;
                this.centerPosition = centerPosition;
                var direction = startPosition - centerPosition;
                // Flattening first makes the radius a horizontal distance: a start at (3,5,4)
                // around (0,0,0) gives radius 5.
                direction.y = 0;
                radius = direction.magnitude;
                // Rotation from world forward to the center-to-start direction; applied to
                // (0,0,radius), it reproduces the start offset.
                centerToStartRotation = Quaternion.LookRotation(direction);
            }

            public void Update(float deltaTime)
            {
                preUpdatePosition = currentPosition;
                elapsed += deltaTime;
                // The angle below is not clamped, so a final step past duration goes slightly
                // beyond the full turn.
                Arrived = elapsed >= duration;
                // The angle grows linearly with time: duration 4 and elapsed 1 give 90 degrees
                // about the vertical axis, added to the starting direction.
                var positionOffset = Quaternion.AngleAxis(elapsed / duration * 360, Vector3.up)
                * centerToStartRotation
                * new Vector3(0, 0, radius);
                currentPosition = positionOffset + centerPosition;
            }
        }
    }
}
