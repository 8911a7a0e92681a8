/*
 * Serializable knockback settings edited in the inspector, plus the math that turns them into a
 * push vector. The vector points away from an origin toward a target. Duration is only stored
 * here.
 */
using System;
using UnityEngine;

namespace Gardador.SBW
{
    [Serializable]
    public class KnockbackForce
    {
        public float HorizontalForce => this.horizontalForce;
        public float VerticalForce => this.verticalForce;
        public float Duration => this.duration;

        [SerializeField, Header("水平方向の力")]
        private float horizontalForce = 1f;

        [SerializeField, Header("垂直方向の力")]
        private float verticalForce = 0f;

        /// <summary>
        /// [プレイヤーのみ参照]
        /// </summary>
        [SerializeField, Header("時間[プレイヤーのみ参照]")]
        private float duration = 0.2f;

        /// <summary>
        /// ノックバックを算出
        /// </summary>
        public Vector3 GetNockbackForce(Vector3 origin, Vector3 target)
        {
            // 方向計算
            var force = target - origin;
            // Flattening first keeps height differences from tilting the push. If origin and
            // target share X and Z, normalized gives zero and only the vertical force remains.
            force.y = 0f;

            // ベクトル計算
            var horizontalVector = force.normalized * this.horizontalForce;

            // Y軸移動調整
            horizontalVector.y += this.verticalForce;

            // Example: origin (0,0,0), target (3,5,4), horizontal 2 and vertical 1 give (1.2, 1,
            // 1.6).
            return horizontalVector;
        }
    }
}
