/*
 * Setters for most of the status panel model's state. UIActions and IsSetupInput have no setter
 * here, so they are not changed through this interface.
 */
using UniRx;
using UnityEngine.InputSystem.UI;
using UnityScreenNavigator.Runtime.Core.Page;

namespace Gardador.SBW
{
    public interface IStatusPanelModelSetter : IStatusPanelModel
    {
        void SetPlayerID(int id);
        void SetIsPlayerPurchasable(bool isPurchasable);
        void SetInputActionMapSwitcher(InputActionMapSwitcher inputActionMapSwitcher);
        void SetMultiplayerEventSystem(MultiplayerEventSystem multiplayerEventSystem);
        void SetStatusPageContainer(PageContainer pageContainer);
        void SetSelectCategoryIndex(int value);
        void SetSelectAbilitySlotIndex(int slotIndex);
        void SetSelectAbilityItemID(ItemID itemID);
    }
}
