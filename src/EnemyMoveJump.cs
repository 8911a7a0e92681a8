/*
 * Jumps the agent along a parabola to a configured destination. OnStart registers this navigator
 * with the injected executer and builds a context from the BallisticParabola asset, and OnExecute
 * succeeds at once. NavigationStart resets per-run state, forces the agent off the ground and
 * starts the context toward the destination. Each velocity callback turns the context's next point
 * into a velocity and decides completion: either on landing while descending, or from the context
 * itself when ignoreCompletedOnGround is set.
 */
using Arbor;
using Arbor.BehaviourTree;
using Gardador.SBW;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    /// 指定位置方向へ移動を行う
    /// </summary>
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/EnemyMoveJump")]
    public class EnemyMoveJump : ActionBehaviour, IEnemyAgentNavigator
    {
        [SerializeField] private FlexibleField<BallisticParabola> parabolaParameter;
        [SerializeField] private FlexibleVector3 position;
        [SerializeField] private FlexibleBool ignoreCompletedOnGround = new(false);

        [Inject] private IEnemyAgentNavigationExecuter navigationExecuter;

        /// <summary>
        /// Last point produced by the context rather than the agent's actual position; velocities
        /// are measured from it.
        /// </summary>
        private Vector3 currentPosition;
        private BallisticParabola.Context context;
        private Vector3 velocity;
        /// <summary>
        /// Becomes true the first time the velocity callback sees the agent grounded; both landing
        /// checks below require it.
        /// </summary>
        private bool ungrounded;
        private bool completed;
        private bool ignoreCompletedOnGroundValue;

        protected override void OnStart()
        {
            navigationExecuter.StartNavigation(this);
            context = parabolaParameter.value.CreateContext();
            ignoreCompletedOnGroundValue = ignoreCompletedOnGround.value;
        }

        protected override void OnExecute()
        {
            FinishExecute(true);
        }

        void IEnemyAgentNavigator.NavigationStart(ILocomotorAgent agent)
        {
            currentPosition = agent.Position;
            velocity = Vector3.zero;
            ungrounded = false;
            completed = false;

            if (parabolaParameter.value == null)
            {
                Debug.LogError("放物線パラメーター指定がNULLです。" + gameObject.name);
                return;
            }

            // 最初にGroundを外す
            agent.ForceUnground();

            // 設定を上書き設定
            context.SetDestination(position.value);
            context.Start(agent.Position, agent.Rotation);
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
            // After completion, a grounded agent gets zero velocity and stays put until the
            // executer ends navigation.
            if (completed && agent.Grounded) return Vector3.zero;

            if (!ungrounded && agent.Grounded)
            {
                ungrounded = true;
            }

            BallisticResult result = default;
            // Velocity is measured between consecutive context points: a step from (0,1,0) to
            // (0.1,1.1,0) over 0.02 s gives (5,5,0).
            var prevPosition = currentPosition;
            context.Update(ref result, deltaTime, agent.Position, agent.Rotation);

            currentPosition = result.Position;

            // 速度を算出
            velocity = (currentPosition - prevPosition) / deltaTime;
            // While the agent touches ground with the flag set, sideways motion is dropped and
            // only vertical velocity remains.
            if (ungrounded && agent.Grounded)
            {
                velocity.x = 0;
                velocity.z = 0;
            }

            if (!ignoreCompletedOnGroundValue)
            {
                // 下降開始かつUngroundかつGroundならば完了を通知できるようにする。
                if (velocity.y < 0 && agent.Grounded && ungrounded)
                {
                    completed = true;
                }
            }
            else
            {
                // In this mode landing is ignored, and completion is whatever the context reports.
                completed = context.IsCompleted;
            }

            return velocity;
        }

        Quaternion IEnemyAgentNavigator.NavigationUpdateRotation(ILocomotorAgent agent, float deltaTime, Quaternion currentRotation)
        {
            // 回転にはタイミングをキーフレームに設定座標を更新しないので回転も行わない
            return currentRotation;
        }

        bool IEnemyAgentNavigator.NavigationCompleted(ILocomotorAgent agent)
        {
            return completed;
        }
    }
}
