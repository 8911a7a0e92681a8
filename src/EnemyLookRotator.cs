/*
 * Turns an enemy toward whatever transform SetLookTarget last assigned, at a capped angular speed
 * per update; with no target set, RotateUpdate returns the current rotation unchanged.
 */
using UnityEngine;

using static Gardador.SBW.ILocomotorAgentExtension;

namespace Gardador.SBW
{
    /// <summary>
    /// プレイヤーを向く機能の実装。
    /// しかもプレイヤー方向限定にさせて、ショートさせます。（ギミックとかでめちゃ回す奴はどうでもいいかもだけど。）
    /// </summary>
    public class EnemyLookRotator : IEnemyRotator
    {
        Transform lookTarget;
        
        public void SetLookTarget(Transform lookTarget)
        {
            this.lookTarget = lookTarget;
        }

        public Quaternion RotateUpdate(float deltaTime, Vector3 position, Quaternion currentRotation, float rotationSpeed)
        {
            if (this.lookTarget == null)
            {
                return currentRotation;
            }

            // RotateTowards moves at most deltaTime * rotationSpeed degrees and never overshoots,
            // e.g. 0.02 s at 180 degrees per second turns 3.6 degrees this call.
            return Quaternion.RotateTowards(
                currentRotation,
                position.GetTargetLookRotation(currentRotation, this.lookTarget.position),
                deltaTime * rotationSpeed
            );
        }
    }
}
