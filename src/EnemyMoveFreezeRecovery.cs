/*
 * Levels the agent's rotation while letting it fall to the ground. OnStart registers this
 * navigator with the injected executer and OnExecute succeeds at once. Each velocity callback
 * keeps only vertical speed under gravity. The rotation callback turns the agent toward its
 * current yaw with pitch and roll removed. Navigation completes once the agent is grounded and the
 * rotation has finished.
 */
using Arbor;
using Arbor.BehaviourTree;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/EnemyMoveFreezeRecovery")]
    public class EnemyMoveFreezeRecovery : ActionBehaviour, IEnemyAgentNavigator
    {
        [Inject] private IEnemyAgentNavigationExecuter navigationExecuter;

        /// <summary>
        /// Turning speed in degrees per second.
        /// </summary>
        private float rotateSpeed = 360;

        /// <summary>リセット位置</summary>
        private Vector3 groundPosition;
        private bool rotateFinished;

        protected override void OnStart()
        {
            navigationExecuter.StartNavigation(this);
        }

        protected override void OnExecute()
        {
            FinishExecute(true);
        }

        void IEnemyAgentNavigator.NavigationStart(ILocomotorAgent agent)
        {
            rotateFinished = false;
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

        Vector3 IEnemyAgentNavigator.NavigationUpdateVelocity(ILocomotorAgent agent, float deltaTime, Vector3 currentVelocity)
        {
            var velocity = new Vector3(0, currentVelocity.y, 0);
            return agent.ApplyGravity(deltaTime, velocity);
        }

        Quaternion IEnemyAgentNavigator.NavigationUpdateRotation(ILocomotorAgent agent, float deltaTime, Quaternion currentRotation)
        {
            if (rotateFinished)
            {
                return currentRotation;
            }

            var euler = currentRotation.eulerAngles;
            var goalRotation = Quaternion.Euler(0, euler.y, 0);
            // The step uses Time.fixedDeltaTime rather than the deltaTime argument; 360 degrees
            // per second over a 0.02 s fixed step allows 7.2 degrees per call.
            var rotation = Quaternion.RotateTowards(currentRotation, goalRotation, rotateSpeed * Time.fixedDeltaTime);

            // Within 0.1 degrees the rotation snaps to the goal, and the flag stays set for the
            // rest of the run, so later calls return the incoming rotation unchanged.
            if (Quaternion.Angle(goalRotation, rotation) < 0.1f)
            {
                rotation = goalRotation;
                rotateFinished = true;
            }

            return rotation;
        }

        bool IEnemyAgentNavigator.NavigationCompleted(ILocomotorAgent agent)
        {
            return agent.Grounded && rotateFinished;
        }
    }
}
