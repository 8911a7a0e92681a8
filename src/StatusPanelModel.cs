/*
 * Holds the state for one player's status panel: the player ID, input switcher, page container,
 * event system, selected category, and the chosen ability slot and item. Outside code fills it
 * through the setters. Only the category index is reactive, so the other values must be read when
 * needed rather than observed.
 */
using Gardador.SBW.InputImposter;
using UniRx;
using UnityEngine.InputSystem.UI;
using UnityScreenNavigator.Runtime.Core.Page;
using static Gardador.SBW.InputImposter.InputActions;

namespace Gardador.SBW
{
    public class StatusPanelModel : IStatusPanelModelSetter, IStatusPanelModel
    {
        /// <summary>
        /// Starts at category 0; UniRx emits the current value on subscribe and skips notifications
        /// when the same value is set again.
        /// </summary>
        private readonly ReactiveProperty<int> selectCategoryIndex = new (0);

        private InputActionMapSwitcher inputActionMapSwitcher;
        private PageContainer statusPageContainer;

        /// <summary>
        /// Plain fields with no change notification; readers get whatever was last set.
        /// </summary>
        private int selectAbilitySlotIndex;
        private ItemID selectAbilityItemID;

        private MultiplayerEventSystem multiplayerEventSystem;
        
        public int PlayerID { get; private set; }
        public bool IsPlayerPurchasable { get; private set; }
        
        /// <summary>
        /// Requires SetInputActionMapSwitcher to have run first; IsSetupInput reports whether it
        /// has.
        /// </summary>
        public UIActions UIActions => inputActionMapSwitcher.InputActions.UI;
        public InputActionMapSwitcher InputActionMapSwitcher => inputActionMapSwitcher;
        public IReadOnlyReactiveProperty<int> SelectCategoryIndex => selectCategoryIndex;
        public int SelectAbilitySlotIndex => selectAbilitySlotIndex;
        public ItemID SelectAbilityItemID => selectAbilityItemID;
        public PageContainer StatusPageContainer => statusPageContainer;
        public MultiplayerEventSystem MultiplayerEventSystem => multiplayerEventSystem;

        public bool IsSetupInput => inputActionMapSwitcher != null;

        public void SetPlayerID(int id)
        {
            PlayerID = id;
        }

        public void SetInputActionMapSwitcher(InputActionMapSwitcher inputActionMapSwitcher)
        {
            this.inputActionMapSwitcher = inputActionMapSwitcher;
        }

        public void SetMultiplayerEventSystem(MultiplayerEventSystem multiplayerEventSystem)
        {
            this.multiplayerEventSystem = multiplayerEventSystem;
        }

        public void SetStatusPageContainer(PageContainer pageContainer)
        {
            statusPageContainer = pageContainer;
        }

        public void SetSelectCategoryIndex(int value)
        {
            selectCategoryIndex.Value = value;
        }

        public void SetSelectAbilitySlotIndex(int slotIndex)
        {
            selectAbilitySlotIndex = slotIndex;
        }

        public void SetSelectAbilityItemID(ItemID itemID)
        {
            selectAbilityItemID = itemID;
        }
        
        public void SetIsPlayerPurchasable(bool isPurchasable)
        {
            IsPlayerPurchasable = isPurchasable;
        }
    }
}
