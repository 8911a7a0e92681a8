/*
 * Gives the portal key counter the player list, item icon sprites and shared field item counts by
 * forwarding to injected services.
 */
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    ///     入場に必要なアイテムの所持数表示機能：MVPパターンのModel
    /// </summary>
    public class PortalKeyCounterModel : IPortalKeyCounterModel
    {
        [Inject] private IPlayerList                   playerList;
        [Inject] private ISharedPlayerFieldItemInventory fieldItemInventory;
        [Inject] private IItemIconSpriteMasterData     itemIconSpriteMasterData;


        public IPlayerList PlayerList => playerList;


        public Sprite GetIconSprite(ItemID fieldItemID)
        {
            return itemIconSpriteMasterData.GetIconSprite(fieldItemID);
        }

        /// <summary>
        /// If the inventory is missing, an error is logged and 0 is reported, which the presenter
        /// treats as no items held.
        /// </summary>
        public int GetItemCount(ItemID id)
        {
            if (fieldItemInventory == null)
            {
                Debug.LogError("PlayerFieldItemInventoryがみつかりませんでした");
                return 0;
            }

            return fieldItemInventory.GetItemCount(id);
        }
    }
}
