/*
 * Moves an enemy along a trajectory produced by a Ballistic asset. OnAwake creates the trajectory
 * context once, OnStart hands this navigator to the injected executer, and OnExecute succeeds at
 * once, which leaves the motion to the executer callbacks. NavigationStart seeds the context with
 * the agent's pose, each velocity callback turns the context's next position into a velocity, and
 * completion follows the context. Without an asset the context stays null: velocity is zero and
 * navigation reports completion.
 */
using Arbor;
using Arbor.BehaviourTree;
using Gardador.SBW;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    /// 敵弾道移動アクション
    /// </summary>
    public class EnemyMoveBallistic : ActionBehaviour, IEnemyAgentNavigator
    {
        [SerializeField] FlexibleField<Ballistic> ballisticAsset;
        [SerializeField] private FlexibleBool affectedByGravity = new(false);

        [Inject] private IEnemyAgentNavigationExecuter navigationExecuter;

        /// <summary>
        /// Shared by every navigation run of this action, because it is created only once, in
        /// OnAwake.
        /// </summary>
        private IBallisticContext context;

        protected override void OnAwake()
        {
            var asset = ballisticAsset.value;

            if (asset == null)
            {
                Debug.LogError("EnemyMoveBallistic キャストに失敗。");
                return;
            }

            context = asset.Create();
        }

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
            // キャストに失敗するか、アクセッサを取得できなかった場合はUpdate処理を行わない。
            if (context == null) return;

            // 始点と向きを指定して開始
            context.Start(agent.Position, agent.Rotation);
        }

        void IEnemyAgentNavigator.NavigationUpdate(ILocomotorAgent agent)
        {
        }

        void IEnemyAgentNavigator.BeforeCharacterUpdate(ILocomotorAgent agent, float deltaTime)
        {
        }

        Vector3 IEnemyAgentNavigator.NavigationUpdateVelocity(ILocomotorAgent agent, float deltaTime, Vector3 currentVelocity)
        {
            // キャストに失敗するか、アクセッサを取得できなかった場合は現在速度をゼロにして返す。
            if (context == null) return Vector3.zero;

            // 更新
            var prevPosition = agent.Position;
            BallisticResult result = default;
            // The context produces the next position, and its offset from the current position
            // divided by deltaTime is the velocity that reaches it; for example, 0.1 units over
            // 0.02 s gives 5 units/s.
            context.Update(ref result, deltaTime, agent.Position, agent.Rotation);

            // 移動速度を算出
            var velocity = (result.Position - prevPosition) / deltaTime;

            // With affectedByGravity on, the agent's ApplyGravity adjusts the trajectory velocity;
            // with it off, the trajectory alone sets the motion.
            return affectedByGravity.value ? agent.ApplyGravity(deltaTime, velocity) : velocity;
        }

        Quaternion IEnemyAgentNavigator.NavigationUpdateRotation(ILocomotorAgent agent, float deltaTime, Quaternion currentRotation)
        {
            // 回転にはタイミングをキーフレームに設定座標を更新しないので回転も行わない
            return currentRotation;
        }

        bool IEnemyAgentNavigator.NavigationCompleted(ILocomotorAgent agent)
        {
            // キャストに失敗するか、アクセッサを取得できなかった場合は完了とする。
            if (context == null) return true;

            return context.IsCompleted;
        }

        void IEnemyAgentNavigator.NavigationFinalize(ILocomotorAgent agent)
        {
        }
    }
}
