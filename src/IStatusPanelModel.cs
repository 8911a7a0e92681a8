/*
 * Read-only state of one player's status panel: the player ID, UI input actions and map switcher,
 * the current category, ability slot and item selection, and the panel's page container and event
 * system.
 */
using static Gardador.SBW.InputImposter.InputActions;
using UniRx;
using UnityEngine.InputSystem.UI;
using UnityScreenNavigator.Runtime.Core.Page;

namespace Gardador.SBW
{
    public interface IStatusPanelModel
    {
        int PlayerID { get; }

        UIActions UIActions { get; }
        InputActionMapSwitcher InputActionMapSwitcher { get; }
        /// <summary>
        /// Only the category index is reactive; the slot index and item ID are plain values read on
        /// demand.
        /// </summary>
        IReadOnlyReactiveProperty<int> SelectCategoryIndex { get; }
        int SelectAbilitySlotIndex { get; }
        ItemID SelectAbilityItemID { get; }
        PageContainer StatusPageContainer { get; }
        MultiplayerEventSystem MultiplayerEventSystem { get; }
        bool IsSetupInput { get; }
        bool IsPlayerPurchasable { get; }
    }
}
