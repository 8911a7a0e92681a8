/*
 * Describes an equipment list button that exposes its UI button, equipment panel and name panel
 * root. Its setter view controls enabling, the selection frame, frame color, badge, lock and close
 * panels, price text with three color states, and unlock condition text.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Gardador.SBW
{
    public interface IEquipmentListButton
    {
        IUIButtonSetter Button { get; }
        IEquipmentPanelSetter EquipmentPanel { get; }
        Transform NamePanelRoot { get; }
    }

    public interface IEquipmentListButtonSetter : IEquipmentListButton
    {
        void SetEnableButton(bool isEnable);

        void SetEnableSelectionFrame(bool isEnable);
        void SetPanelFrameColor(bool isSelect);
        void SetEnableBadge(bool isEnable);

        void SetActiveLockPanel(bool isActive);
        void SetActiveClosePanel(bool isActive);

        void SetPriceText(int value);

        void SetPriceTextColorPurchasable();
        void SetPriceTextColorUnpurchasablePlayer();
        void SetPriceTextColorUnpurchasableCoinShortage();

        /// <summary>
        /// The dictionary defaults to null, so callers can pass only the entry key when no extra
        /// values are needed.
        /// </summary>
        void SetEntryUnlockConditionsText(string entryKey, Dictionary<string, object> dictionary = null);
    }
}
