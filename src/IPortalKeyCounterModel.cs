/*
 * Gives the key counter the player list, item counts by ID, and icons by field item ID.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public interface IPortalKeyCounterModel
    {
        IPlayerList PlayerList { get; }

        int GetItemCount(ItemID id);
        
        /// <summary>アイコンを取得する</summary>
        Sprite GetIconSprite(ItemID fieldItemID);
    }
}
