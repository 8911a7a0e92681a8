/*
 * Extension helpers for turning and placing locomotor agents on the ground plane. The
 * look-rotation helpers flatten the direction to the target onto XZ and keep the current facing
 * when the target is too close. IsFaceLookToTarget compares that rotation with the agent's own,
 * within an angle tolerance. ClampedNavimeshPosition moves a point onto the agent's nearest
 * ground, either lifting it or shifting it horizontally, and reports through clamped whether it
 * changed anything.
 */
using UnityEngine;
using Gardador;

namespace Gardador.SBW
{
    /// <summary>
    ///     マッパー移動ステートインターフェイスの拡張クラスを定義します。
    /// </summary>
    public static class ILocomotorAgentExtension
    {
        /// <summary>
        /// This is 0.1 squared, so XZ distances are compared without a square root. Offsets beyond
        /// 0.1 units are pulled to the ground point.
        /// </summary>
        private static readonly float clampedSqrMagnitude = 0.1f * 0.1f;

        /// <summary>
        ///     指定ポジションへ向く回転を取得します。
        /// </summary>
        /// <param name="agent">ナビエージェントインターフェイス</param>
        /// <param name="targetPosition">ターゲット座標</param>
        /// <returns></returns>
        public static Quaternion GetTargetLookRotation(this ILocomotorState agent, Vector3 targetPosition)
        {
            return agent.Position.GetTargetLookRotation(agent.Rotation, targetPosition);
        }

        /// <summary>
        ///     指定ポジションへ向く回転を取得します。
        /// </summary>
        /// <param name="currentPosition">現在地点座標</param>
        /// <param name="currentRotation">現在地点の回転</param>
        /// <param name="targetPosition">ターゲット座標</param>
        /// <returns></returns>
        public static Quaternion GetTargetLookRotation(this Vector3 currentPosition, Quaternion currentRotation, Vector3 targetPosition)
        {
            var direction = (targetPosition - currentPosition);
            direction.y = 0;
            var currentDirection = currentRotation * Vector3.forward;

            // Under 0.1 units of XZ distance (0.01 squared) the current forward is kept. For
            // example, a target 0.05 units away leaves the facing unchanged instead of turning
            // toward a near-zero vector.
            var targetDirection = direction.sqrMagnitude < 0.01f ? currentDirection : direction.normalized;
            // The current forward comes from the full rotation and may be tilted, so its Y is
            // cleared as well before LookRotation.
            targetDirection.y = 0;

            return Quaternion.LookRotation(targetDirection);
        }

        /// <summary>
        ///     指定位置に向いているかどうかを取得します。
        /// </summary>
        /// <param name="agent">ナビエージェントインターフェイス</param>
        /// <param name="targetPosition">ターゲット座標</param>
        /// <param name="angle">強制回転角度</param>
        /// <returns>向いている場合はtrue</returns>
        public static bool IsFaceLookToTarget(this ILocomotorState agent, Vector3 targetPosition, float angle = 0.1f)
        {
            // Quaternion.Angle returns degrees, so the default tolerance is 0.1 degrees.
            return Quaternion.Angle(agent.GetTargetLookRotation(targetPosition), agent.Rotation) <= angle;
        }

        /// <summary>
        ///     指定位置からまっすぐ進むナビメッシュに修正した位置を取得します
        /// </summary>
        /// <param name="agent">ナビエージェント</param>
        /// <param name="position">指定位置</param>
        /// <param name="clamped">修正したかどうか(trueなら修正した座標)</param>
        /// <returns></returns>
        public static Vector3 ClampedNavimeshPosition(this ILocomotorAgent agent, Vector3 position, out bool clamped)
        {
            clamped = false;

            var nearestGround = agent.GetNearestGround(position);
            // A point below the nearest ground is replaced by the ground point itself, including
            // its X and Z.
            if (position.y < nearestGround.y)
            {
                // 地面より低い場合は地面座標まで持ち上げる
                clamped = true;
                return nearestGround;
            }

            // 地面とのXZ距離が離れている場合は地面とのXZ距離が同一線状に近づけれられるように位置補正
            var positionXZ = new Vector2(position.x, position.z);
            var groundXZ = new Vector2(nearestGround.x, nearestGround.z);
            // Point (1,5,0) with ground (1.05,0,0) is 0.05 away, inside 0.1, and is returned
            // unchanged. With ground (1.5,0,0) the result is (1.5,5,0), which keeps the point's
            // height.
            if ((positionXZ - groundXZ).sqrMagnitude > clampedSqrMagnitude)
            {
                clamped = true;
                return new Vector3(nearestGround.x, position.y, nearestGround.z);
            }
            else
            {
                return position;
            }
        }

        /// <summary>
        ///     前方方向を取得します。
        /// </summary>
        /// <param name="agent"></param>
        /// <returns></returns>
        public static Vector3 Forward(this ILocomotorAgent agent)
        {
            // This uses the full rotation without flattening, unlike the look-rotation helpers
            // above.
            return agent.Rotation * Vector3.forward;
        }
    }
}
