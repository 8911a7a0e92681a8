/*
 * Drives one entry in an equipment list: selection frame, badge, lock and close overlays,
 * unlock-condition text and a price label. Frame and image tints are forwarded to the child
 * EquipmentPanel, while the price color comes from a shared ShopButtonColorData in one of three
 * purchase states. The UIButton and EquipmentPanel are exposed only through their setter
 * interfaces, and NamePanelRoot gives callers a transform to attach a name panel to.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Gardador.SBW {

    /// <summary>
    /// 装備リストボタン
    /// </summary>
    public class EquipmentListButton : MonoBehaviour, IEquipmentListButtonSetter, IEquipmentListButton {
        [SerializeField]
        private UIButton button;
        public IUIButtonSetter Button => button;
        [SerializeField]
        private EquipmentPanel equipmentPanel;
        public IEquipmentPanelSetter EquipmentPanel => equipmentPanel;

        [SerializeField]
        private Transform namePanelRoot;
        public Transform NamePanelRoot => namePanelRoot;
        [SerializeField]
        private Image selectionFrame;
        [SerializeField]
        private Image badge;
        [SerializeField]
        private GameObject lockPanel;
        [SerializeField]
        private LocalizeString unlockConditionsLocalizeString;
        [SerializeField]
        private GameObject closePanel;
        [SerializeField]
        private TMP_Text priceText;
        [SerializeField]
        private Color selectFrameColor;
        [SerializeField]
        private Color deselectFrameColor;
        [SerializeField]
        private Color selectEquipmentImageColor;
        [SerializeField]
        private Color deselectEquipmentImageColor;
        [SerializeField]
        private ShopButtonColorData shopButtonColorData;

        /// <summary>
        /// Toggles only the UIButton component's enabled flag; the GameObject and its images stay
        /// active.
        /// </summary>
        public void SetEnableButton(bool isEnable) {
            button.enabled = isEnable;
        }

        public void SetEnableSelectionFrame(bool isEnable) {
            selectionFrame.enabled = isEnable;
        }

        /// <summary>
        /// Frame and equipment image are recolored together from the same flag, so they always
        /// switch between selected and deselected as a pair.
        /// </summary>
        public void SetPanelFrameColor(bool isSelect) {

            equipmentPanel.SetFrameColor(isSelect ? selectFrameColor : deselectFrameColor);
            equipmentPanel.SetEquipmentImageColor(isSelect ? selectEquipmentImageColor : deselectEquipmentImageColor);
        }

        public void SetEnableBadge(bool isEnable) {
            badge.enabled = isEnable;
        }

        public void SetActiveLockPanel(bool isActive) {
            lockPanel.SetActive(isActive);
        }

        public void SetActiveClosePanel(bool isActive) {
            closePanel.SetActive(isActive);
        }

        public void SetPriceText(int value) {
            priceText.SetText($"{value}");
        }

        /// <summary>
        /// Variables passed here are handed to the LocalizeString along with the entry key; null is
        /// passed through unchanged.
        /// </summary>
        public void SetEntryUnlockConditionsText(string entryKey, System.Collections.Generic.Dictionary<string, object> localVariables = null) {
            unlockConditionsLocalizeString.SetEntry(entryKey, localVariables);
        }

        /// <summary>
        /// Each of the three price-color setters overwrites the previous color, so the last one
        /// called decides the shown state.
        /// </summary>
        public void SetPriceTextColorPurchasable() {
            priceText.color = shopButtonColorData.Purchasable;
        }

        public void SetPriceTextColorUnpurchasablePlayer() {
            priceText.color = shopButtonColorData.UnPurchasablePlayer;
        }

        public void SetPriceTextColorUnpurchasableCoinShortage() {
            priceText.color = shopButtonColorData.UnpurchasableCoinShortage;
        }
    }
}
