/*
 * Write side of the status model: it steps the ready-OK player count, fires the open, close and
 * enter signals, unlocks items, edits and queries each player's ability and equipment slots, and
 * saves.
 */
using Cysharp.Threading.Tasks;
using System;
using System.Threading;
using UnityEngine.InputSystem;
using UnityScreenNavigator.Runtime.Core.Page;

namespace Gardador.SBW
{
    public interface IStatusModelSetter : IStatusModel
    {
        void ResetReadyOkPlayerCount();

        void AddReadyOkPlayerCount();

        void SubReadyOkPlayerCount();

        void OpenStatusMenu();
        void CloseStatusMenu();
        void PushEnterStatusMenu();
        UniTask Unlock(ItemData itemData, InputActionMapSwitcher inputActionMapSwitcher, PageContainer pageContainer, CancellationToken token, Action onComplete);
        void SwapAbilitySlot(int playerID, int fromSlotID, int toSlotID);
        bool HasAbility(int playerID, ItemID itemID);
        /// <summary>
        /// Try pattern: it returns true with the slot index when the player holds the item in an
        /// ability slot, and false otherwise.
        /// </summary>
        bool TryGetAbilitySlotIndex(int playerID, ItemID itemID, out int slotIndex);
        bool IsSelectableAbility(int playerID, int selectAbilitySlotIndex, ItemID itemID);
        ItemID GetAbilityItemID(int playerID, int slotIndex);
        void UpdateEquipmentSlot(int playerID);
        bool HasEquipment(int playerID, ItemID itemID);
        void Save();
    }
}
