/*
 * Sends the agent straight at the detected player at a constant configured speed, with no end
 * condition. OnExecute registers this navigator with the injected executer and succeeds at once.
 * From then on, each velocity callback aims at the player's current position and rotation is left
 * unchanged. NavigationCompleted returns false, so the movement lasts until the executer stops it
 * by other means.
 */
using Arbor;
using Arbor.BehaviourTree;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    /// 指定したプレイヤーへ非常に遅く、何をしても追いかけてくるような動き
    /// </summary>
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/EnemyMoveDeathPenalty")]
    public class EnemyMoveDeathPenalty : ActionBehaviour, IEnemyAgentNavigator
    {
        /// <summary>移動速度</summary>
        [SerializeField] private FlexibleFloat speed = new(2);

        [Inject] private IDetectedPlayer detectedPlayer;
        [Inject] private IEnemyAgentNavigationExecuter navigationExecuter;
        protected override void OnAwake()
        {
        }

        protected override void OnStart()
        {
        }

        protected override void OnExecute()
        {
            navigationExecuter.StartNavigation(this);
            FinishExecute(true);
        }

        protected override void OnEnd()
        {
        }

        void IEnemyAgentNavigator.NavigationStart(ILocomotorAgent agent)
        {
        }

        void IEnemyAgentNavigator.NavigationUpdate(ILocomotorAgent agent)
        {
        }

        void IEnemyAgentNavigator.BeforeCharacterUpdate(ILocomotorAgent agent, float deltaTime)
        {
        }

        Vector3 IEnemyAgentNavigator.NavigationUpdateVelocity(ILocomotorAgent agent, float deltaTime, Vector3 currentVelocity)
        {
            var currentPosition = agent.Position;
            // Normalizing fixes the magnitude at speed whatever the distance, so speed 2 gives 2
            // units/s at 1 or 100 units away. The vertical offset is included and no gravity is
            // applied.
            var velocity = (detectedPlayer.DetectedPlayer.Position - currentPosition).normalized * speed.value;
            return velocity;
        }

        Quaternion IEnemyAgentNavigator.NavigationUpdateRotation(ILocomotorAgent agent, float deltaTime, Quaternion currentRotation)
        {
            return currentRotation;
        }

        bool IEnemyAgentNavigator.NavigationCompleted(ILocomotorAgent agent)
        {
            return false;
        }

        void IEnemyAgentNavigator.NavigationFinalize(ILocomotorAgent agent)
        {
        }
    }
}
