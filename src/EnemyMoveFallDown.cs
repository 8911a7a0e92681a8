/*
 * Drops the agent straight down under gravity until it is grounded. OnStart registers this
 * navigator with the injected executer and OnExecute succeeds at once. NavigationStart arms a
 * first-frame flag, so the velocity callback returns zero once and then keeps only vertical speed
 * with gravity applied. Navigation completes when the agent reports Grounded.
 */
using Arbor;
using Arbor.BehaviourTree;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    /// Enemy落下動作
    /// </summary>
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/EnemyMoveFallDown")]
    public class EnemyMoveFallDown : ActionBehaviour, IEnemyAgentNavigator
    {
        [Inject] private IEnemyAgentNavigationExecuter navigationExecuter;

        /// <summary>
        /// Set for each navigation run so that only the first velocity callback yields zero, which
        /// discards the incoming velocity for that frame.
        /// </summary>
        private bool firstFrame;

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
            firstFrame = true;
        }

        Vector3 IEnemyAgentNavigator.NavigationUpdateVelocity(ILocomotorAgent agent, float deltaTime, Vector3 currentVelocity)
        {
            if (firstFrame)
            {
                firstFrame = false;
                return Vector3.zero;
            }

            // 速度リセット
            currentVelocity.x = 0;
            currentVelocity.z = 0;
            
            // Horizontal speed is cleared every frame, so only the carried vertical component goes
            // into ApplyGravity.
            return agent.ApplyGravity(deltaTime, currentVelocity);
        }

        Quaternion IEnemyAgentNavigator.NavigationUpdateRotation(ILocomotorAgent agent, float deltaTime, Quaternion currentRotation)
        {
            return currentRotation;
        }

        bool IEnemyAgentNavigator.NavigationCompleted(ILocomotorAgent agent)
        {
            return agent.Grounded;
        }

        void IEnemyAgentNavigator.NavigationFinalize(ILocomotorAgent agent)
        {
        }
    }
}
