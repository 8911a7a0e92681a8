using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// 移動するエージェント（キャラクター）のインターフェース
    /// </summary>
    public interface ILocomotorAgent : ILocomotorState
    {
        /// <summary>
        /// 地上にいる状態を無効にする
        /// </summary>
        void ForceUnground();

        /// <summary>
        /// 重力を適用した移動速度を取得する
        /// </summary>
        Vector3 ApplyGravity(float deltaTime, Vector3 currentVelocity);

        /// <summary>
        /// 最も近い接地物体を取得する
        /// </summary>
        Vector3 GetNearestGround(Vector3 position);

        /// <summary>
        /// 位置へのテレポート
        /// </summary>
        void TeleportPosition(Vector3 position);

        /// <summary>
        /// 位置と回転へのテレポート
        /// </summary>
        void TeleportPositionAndRotation(Vector3 position, Quaternion rotation);

        /// <summary>
        /// 回転情報をリセットする
        /// </summary>
        void ResetRotation();

        /// <summary>
        /// 全ての移動時の挙動をストップする
        /// </summary>
        void StopAllLocomotionBehavior();

        /// <summary>
        /// Rigidbodyに力を加えた強制移動を開始する
        /// </summary>
        void RigidbodyForceMoveStart(Vector3 force, bool enabledBodyCollider, bool enabledSpeedLimit);

        /// <summary>
        /// CapsuleCastを実行し、結果の有無を返す
        /// </summary>
        public bool CapsuleCast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance,
            LayerMask layerMask, QueryTriggerInteraction queryTriggerInteraction);

        #region ミッション側の処理の必要上可変にしておく
        /// <summary>
        /// 衝突検知対象に含むレイヤー
        /// </summary>
        LayerMask CollidableLayers { get; set; }

        /// <summary>
        /// 地上までのRaycastを実行し、交差を返す
        /// </summary>
        bool RaycastToGroundDistance(out float toGroundDistance, Vector3 currentPosition, float raycastDistance, LayerMask layerMask);
        #endregion

        /// <summary>
        /// Whether the agent can currently enter the frozen state.
        /// </summary>
        bool IsEnableHibernation();
        /// <summary>
        /// Starts the frozen state; IsFrozen reports it until StopFreeze.
        /// </summary>
        void StartFreeze();
        /// <summary>
        /// Ends the frozen state started by StartFreeze.
        /// </summary>
        void StopFreeze();
    }
}
