/*
 * Moves the agent in a straight line to a target position at constant speed, then stops. OnStart
 * clears the arrival flag and registers with the injected executer, and OnExecute succeeds at
 * once. NavigationStart works out direction, velocity and travel time from the agent's position.
 * Each velocity callback then counts time until that travel time is used up.
 */
using Arbor;
using Arbor.BehaviourTree;
using Gardador.SBW;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    /// 急降下
    /// </summary>
    public class EnemyMoveDive : ActionBehaviour, IEnemyAgentNavigator
    {
        [SerializeField] private FlexibleVector3 targetPosition;
        [SerializeField] FlexibleFloat speed;

        [Inject] IEnemyAgentNavigationExecuter navigationExecuter;

        /// <summary>
        /// Travel time in seconds, set in NavigationStart as distance divided by speed.
        /// </summary>
        private float duration;
        private float elapsed;
        private Vector3 startPosition;
        private Vector3 velocity;
        private bool arrived;

        protected override void OnStart()
        {
            arrived = false;
            navigationExecuter.StartNavigation(this);
        }

        protected override void OnExecute()
        {
            FinishExecute(true);
        }

        void IEnemyAgentNavigator.NavigationStart(ILocomotorAgent agent)
        {
            elapsed = 0;
            startPosition = agent.Position;

            var direction = targetPosition.value - startPosition;
            // A target 10 units away at speed 5 gives a duration of 2 seconds and a velocity of
            // length 5 along the direction.
            duration = direction.magnitude / speed.value;
            velocity = direction.normalized * speed.value;
            arrived = false;
        }

        void IEnemyAgentNavigator.NavigationUpdate(ILocomotorAgent agent)
        {
        }

        void IEnemyAgentNavigator.BeforeCharacterUpdate(ILocomotorAgent agent, float deltaTime)
        {
        }

        Vector3 IEnemyAgentNavigator.NavigationUpdateVelocity(ILocomotorAgent agent, float deltaTime, Vector3 currentVelocity)
        {
            elapsed += deltaTime;

            // Arrival is judged by elapsed time, not position, so any drift from the straight path
            // is not corrected. The frame that reaches the duration returns zero velocity.
            if (elapsed >= duration)
            {
                elapsed = duration;
                arrived = true;

                return Vector3.zero;
            }

            return velocity;
        }

        Quaternion IEnemyAgentNavigator.NavigationUpdateRotation(ILocomotorAgent agent, float deltaTime, Quaternion currentRotation)
        {
            return currentRotation;
        }

        bool IEnemyAgentNavigator.NavigationCompleted(ILocomotorAgent agent)
        {
            return arrived;
        }

        void IEnemyAgentNavigator.NavigationFinalize(ILocomotorAgent agent)
        {
        }
    }
}
