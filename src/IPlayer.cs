/*
 * Describes one player as other code sees it: its condition, ice shooter, warper, inventory,
 * input, ability slot, buff and item effect conditions, plus its transform, camera follow point,
 * character type and body sizes. It also gives direct control over playability, position,
 * rotation, active state and animation playback.
 */
using Animancer;
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// プレイヤー
    /// </summary>
    public interface IPlayer
    {
        /// <summary>
        /// Condition is typed as the setter interface, so any holder of IPlayer can change health,
        /// invincibility and leader state.
        /// </summary>
        IPlayerConditionSetter Condition { get; }
        IPlayerIceShooter IceShooter { get; }
        IPlayerWarp Warper { get; }
        
        /// <summary>プレイヤー本体の位置</summary>
        Vector3 Position { get; }

        /// <summary>プレイヤー本体の座標系</summary>
        Transform Transform { get; }

        /// <summary>カメラ追従用のポイント</summary>
        Transform FollowPoint { get; }

        /// <summary>キャラクター番号</summary>
        PlayerCharacterType Character { get; }

        /// <summary>骨格部分の高さ(本体の足元からの高さ)</summary>
        float Height { get; }

        /// <summary>球の半径</summary>
        float Radius { get; }

        /// <summary>フィールドアイテムの所持品</summary>
        IPlayerFieldItemInventory Inventory { get; }
        
        IPlayerGamingInput GamingInput { get; }
        
        void SetPlayable(bool isPlayable);

        void SetPosition(Vector3 position);
        void SetRotation(Quaternion rotation);
        void SetActive(bool isActive);

        /// <summary>
        /// Returns the Animancer state, so the caller can adjust or watch the animation that was
        /// started.
        /// </summary>
        AnimancerState PlayAnimation(string key);
        
        /// <summary>アビリティスロット</summary>
        AbilitySlot AbilitySlot { get; }
        
        IPlayerBuffCondition BuffCondition { get; }
        
        /// <summary> アイテム効果 </summary>
        IPlayerItemEffectCondition ItemEffectCondition { get; }
    }
}
