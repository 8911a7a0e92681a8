/*
 * Makes the agent chase a transform and slow down as it closes in. OnStart snapshots the target,
 * speed and slowdown distance. OnExecute registers this navigator with the injected executer and
 * succeeds at once. Each velocity callback heads for the target's current position, at full speed
 * outside the slowdown radius and at linearly less speed inside it. The run ends only when the
 * target reference is null.
 */
using Arbor;
using Arbor.BehaviourTree;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    /// Enemy追跡移動アクション
    /// </summary>
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/EnemyMoveFollowTransform")]
    public class EnemyMoveFollowTransform : ActionBehaviour, IEnemyAgentNavigator
    {
        [SerializeField] private FlexibleFloat speed = new(2);
        [SerializeField, Tooltip("減速させるターゲットからの距離")]
        private FlexibleFloat slowdownDistance = new(0.5f);
        [SerializeField, Tooltip("追跡するTransform")]
        private FlexibleTransform followTarget;

        [Inject] private IEnemyAgentNavigationExecuter navigationExecuter;

        /// <summary>
        /// Cached in OnStart, so later changes to the flexible fields do not reach a run already in
        /// progress.
        /// </summary>
        private Transform followTargetValue;
        private float speedValue;
        private float slowdownDistanceValue;

        protected override void OnAwake()
        {
        }

        protected override void OnStart()
        {
            followTargetValue = followTarget.value;
            speedValue = speed.value;
            slowdownDistanceValue = slowdownDistance.value;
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
            // A missing or destroyed target gives zero velocity, and NavigationCompleted then
            // reports completion.
            if (followTargetValue == null)
            {
                return Vector3.zero;
            }
            var direction = followTargetValue.position - currentPosition;
            var normalizedDirection = direction.normalized;

            // 減速しない思考の移動速度。
            float calcNormalSpeed = speedValue;

            // 減速エリア（距離）の範囲内に速度を計算する。
            if (direction.sqrMagnitude < (slowdownDistanceValue * slowdownDistanceValue))
            {
                // 算出されたターゲットまでの残り距離を0〜1の範囲に置き換えて、Lerpで使いやすい値に変換しておく
                float lerpValue = Mathf.InverseLerp(0f, slowdownDistanceValue, direction.magnitude);
                // Inside the radius, speed scales with distance: speed 2, slowdown 0.5 and
                // distance 0.25 give a lerp value of 0.5 and speed 1. At distance 0 the speed is
                // 0.
                calcNormalSpeed = Mathf.Lerp(0, speedValue, lerpValue);
            }

            // The velocity includes any vertical offset to the target, and no gravity is applied.
            return normalizedDirection * calcNormalSpeed;
        }

        Quaternion IEnemyAgentNavigator.NavigationUpdateRotation(ILocomotorAgent agent, float deltaTime, Quaternion currentRotation)
        {
            return currentRotation;
        }

        bool IEnemyAgentNavigator.NavigationCompleted(ILocomotorAgent agent)
        {
            if (followTargetValue == null) return true;
            return false;
        }

        void IEnemyAgentNavigator.NavigationFinalize(ILocomotorAgent agent)
        {
        }
    }
}
