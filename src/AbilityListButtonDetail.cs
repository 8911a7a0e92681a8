/*
 * Drives the visuals of one ability list entry. It swaps between a selectable and a deselectable
 * panel, and pushes frame colors, visibility and an icon sprite to every panel in its list. It
 * also toggles the badge, lock and close overlays and shows a price whose color comes from shared
 * shop color data. The owning button is handed in through Initialize and read back through Button,
 * and the selectable flag is read back through IsSelectable.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Gardador.SBW
{
    public class AbilityListButtonDetail : MonoBehaviour, IAbilityListButtonSetter, IAbilityListButton
    {
        /// <summary>
        /// Only panels in this list receive the frame, equipment image and icon calls. The
        /// selectable and deselectable panels below are toggled as whole objects, and they get
        /// those settings only if they are also listed here.
        /// </summary>
        [SerializeField] private List<AbilityPanel> abilityPanels = new();
        [SerializeField] private AbilityPanel selectableAbilityPanel;
        [SerializeField] private AbilityPanel deselectableAbilityPanel;
        [SerializeField] private Image selectionFrame;
        [SerializeField] private Image badge;
        [SerializeField] private GameObject lockPanel;
        [SerializeField] private TMP_Text unlockConditionsText;
        [SerializeField] private GameObject closePanel;
        [SerializeField] private TMP_Text priceText;
        [SerializeField] private Color selectFrameColor;
        [SerializeField] private Color deselectFrameColor;
        [SerializeField] private Color selectAbilityImageColor;
        [SerializeField] private Color deselectAbilityImageColor;
        [SerializeField] private ShopButtonColorData shopButtonColorData;
        private bool isSelectable;
        private IUIButtonSetter button;
        public IUIButtonSetter Button => button;
        public bool IsSelectable => isSelectable;

        public void Initialize(IUIButtonSetter button)
        {
            this.button = button;
        }

        /// <summary>
        /// Stores the flag and keeps exactly one of the two panels active: true shows the
        /// selectable one and hides the deselectable one, and false does the reverse.
        /// </summary>
        public void SetSelectable(bool isSelectable)
        {
            this.isSelectable = isSelectable;
            this.selectableAbilityPanel.gameObject.SetActive(isSelectable);
            this.deselectableAbilityPanel.gameObject.SetActive(!isSelectable);
        }

        public void SetEnableSelectionFrame(bool isEnable)
        {
            selectionFrame.enabled = isEnable;
        }

        /// <summary>
        /// When isSelect is true, each listed panel gets the select pair of frame and equipment
        /// colors; otherwise it gets the deselect pair.
        /// </summary>
        public void SetPanelFrameColor(bool isSelect)
        {
            foreach (AbilityPanel panel in abilityPanels)
            {
                panel.SetFrameColor(isSelect ? selectFrameColor : deselectFrameColor);
                panel.SetEquipmentImageColor(isSelect ? selectAbilityImageColor : deselectAbilityImageColor);
            }
        }

        public void SetEnablePanelFrame(bool isEnabled)
        {
            foreach (AbilityPanel panel in abilityPanels)
            {
                panel.SetEnableFrame(isEnabled);
            }
        }

        public void SetEnablePanelEquipmentImage(bool isEnabled)
        {
            foreach (AbilityPanel panel in abilityPanels)
            {
                panel.SetEnableEquipmentImage(isEnabled);
            }
        }

        public void SetPanelIconSprite(Sprite sprite)
        {
            foreach (AbilityPanel panel in abilityPanels)
            {
                panel.SetIconSprite(sprite);
            }
        }

        public void SetEnableBadge(bool isEnable)
        {
            badge.enabled = isEnable;
        }

        public void SetActiveLockPanel(bool isActive)
        {
            lockPanel.SetActive(isActive);
        }

        public void SetActiveClosePanel(bool isActive)
        {
            closePanel.SetActive(isActive);
        }

        /// <summary>
        /// Hides both panels, a state SetSelectable cannot produce, and leaves isSelectable
        /// unchanged.
        /// </summary>
        public void SetDeactivateSelectablePanel()
        {
            selectableAbilityPanel.gameObject.SetActive(false);
            deselectableAbilityPanel.gameObject.SetActive(false);
        }

        public void SetPriceText(int value)
        {
            // TextMeshPro fills the "{0}" slot with the number, so 120 shows as "120".
            priceText.SetText("{0}", value);
        }

        public void SetEntryUnlockConditionsText(string text)
        {
            unlockConditionsText.SetText(text, true);
        }

        /// <summary>
        /// Each of the three price color methods copies one color from shopButtonColorData, so the
        /// last one called decides the color.
        /// </summary>
        public void SetPriceTextColorPurchasable()
        {
            priceText.color = shopButtonColorData.Purchasable;
        }

        public void SetPriceTextColorUnpurchasablePlayer()
        {
            priceText.color = shopButtonColorData.UnPurchasablePlayer;
        }

        public void SetPriceTextColorUnpurchasableCoinShortage()
        {
            priceText.color = shopButtonColorData.UnpurchasableCoinShortage;
        }
    }
}
