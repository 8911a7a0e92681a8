/*
 * Adds the setters that draw an ability list entry: selectable state, panel frame, equipment
 * image, icon, badge, lock and close panels, price, unlock text, and price colour for the
 * purchasable, player-blocked and coin-shortage cases.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public interface IAbilityListButtonSetter : IAbilityListButton
    {
        void SetSelectable(bool isSelectable);

        void SetEnablePanelFrame(bool isEnabled);

        void SetEnablePanelEquipmentImage(bool isEnabled);

        void SetPanelIconSprite(Sprite sprite);

        void SetEnableBadge(bool isEnable);

        void SetActiveLockPanel(bool isActive);

        void SetActiveClosePanel(bool isActive);

        void SetDeactivateSelectablePanel();

        void SetPriceText(int value);

        void SetEntryUnlockConditionsText(string text);

        void SetPriceTextColorPurchasable();

        void SetPriceTextColorUnpurchasablePlayer();

        void SetPriceTextColorUnpurchasableCoinShortage();
    }
}
