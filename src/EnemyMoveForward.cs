/*
 * Moves the agent for a set time at a fixed velocity given in its own local frame. OnStart
 * snapshots velocity and duration, resets the timer and registers this navigator with the injected
 * executer, and OnExecute succeeds at once. Each velocity callback advances the timer and rotates
 * the local velocity into world space. Navigation completes once the timer reaches the duration.
 */
using Arbor;
using Arbor.BehaviourTree;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    /// Enemyの前進・後退移動アクション。
    /// </summary>
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/EnemyMoveForward")]
    public class EnemyMoveForward : ActionBehaviour, IEnemyAgentNavigator
    {
        [SerializeField, Tooltip("移動速度")]
        private FlexibleVector3 forwardVelocity;
        [SerializeField, Tooltip("移動時間")]
        private FlexibleFloat duration;

        [Inject] IEnemyAgentNavigationExecuter navigationExecuter;

        private Vector3 forwardVelocityValue;
        private float durationValue;
        private float elapsedTime;

        protected override void OnStart()
        {
            forwardVelocityValue = forwardVelocity.value;
            durationValue = duration.value;
            elapsedTime = 0;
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
        }

        Vector3 IEnemyAgentNavigator.NavigationUpdateVelocity(ILocomotorAgent agent, float deltaTime, Vector3 currentVelocity)
        {
            // The timer stops once the duration is reached, but the velocity is still returned on
            // that frame and on any later call.
            if (elapsedTime < durationValue)
            {
                elapsedTime += deltaTime;
            }

            // Rotating by the agent's current rotation makes the setting local: (0,0,-3) moves
            // backward at 3 units/s whichever way the agent faces.
            var forwardVelocity = agent.Rotation * forwardVelocityValue;
            return agent.ApplyGravity(deltaTime, forwardVelocity);
        }

        Quaternion IEnemyAgentNavigator.NavigationUpdateRotation(ILocomotorAgent agent, float deltaTime, Quaternion currentRotation)
        {
            return currentRotation;
        }

        bool IEnemyAgentNavigator.NavigationCompleted(ILocomotorAgent agent)
        {
            return elapsedTime >= durationValue;
        }

        void IEnemyAgentNavigator.NavigationFinalize(ILocomotorAgent agent)
        {
        }
    }
}
