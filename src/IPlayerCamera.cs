/*
 * Read-only view of a player camera: blend settings, the Unity camera, its target point, and a
 * check whether a given player is inside the viewport.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public interface IPlayerCamera
    {
        /// <summary>ブレンド設定を取得するインターフェース</summary>
        CinemachineBrainSetting CinemachineBrainSetting { get; }

        /// <summary>取得したカメラオブジェクト</summary>
        Camera Camera { get; }

        /// <summary>カメラの注視点</summary>
        Vector3 TargetPoint { get; }
        
        
        /// <summary>プレイヤーが画面内か</summary>
        bool IsPlayerInViewport(IPlayer player);
    }
}
