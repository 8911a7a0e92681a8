/*
 * A tab page in an equipment list: it asks its grid scroll view to build a given number of
 * buttons, shows a no-item text when none come back, and ties each button's selection frame and
 * panel color to the grid's selected index. It also stores the equipment type and accessory part
 * for the tab, set through SetType, and destroys the grid's buttons when the tab is destroyed.
 */
using System.Collections.Generic;
using TMPro;
using UniRx;
using UnityEngine;

namespace Gardador.SBW
{
    public class EquipmentListTabView : MonoBehaviour, IEquipmentListTabViewSetter
    {
        [SerializeField]
        EquipmentListButton buttonPrefab;
        [SerializeField]
        GridScrollView gridScrollView;
        [SerializeField]
        TMP_Text noItemText;

        EquipmentType equipmentType;
        AccessoryParts accessoryParts;

        public IScrollViewSetter ScrollView => gridScrollView;
        public EquipmentType EquipmentType => equipmentType;
        public AccessoryParts AccessoryParts => accessoryParts;

        public IReadOnlyList<IUIButtonSetter> CreateButtons(int buttonCount)
        {
            IReadOnlyList<IUIButtonSetter> buttons = gridScrollView.CreateButtons(buttonPrefab.Button, buttonCount);

            // The empty text is shown only when the grid returns zero buttons, e.g.
            // CreateButtons(0), and is hidden otherwise.
            noItemText.gameObject.SetActive(buttons.Count <= 0);

            for (int i = 0; i < buttons.Count; i++)
            {
                // A for-loop variable is shared by every closure, so each button needs its own
                // copy of its position.
                var index = i;
                GameObject buttonGameObject = buttons[index].GameObject;
                EquipmentListButton equipmentListButton = buttonGameObject.GetComponent<EquipmentListButton>();
                // Every button listens to the same selected-index stream; when index 2 is
                // selected, only the button at position 2 gets true for frame and color, the rest
                // get false. AddTo disposes the subscription when that button's GameObject is
                // destroyed.
                gridScrollView.SelectButtonIndex.Subscribe(selectIndex =>
                {
                    equipmentListButton.SetEnableSelectionFrame(index == selectIndex);
                    equipmentListButton.SetPanelFrameColor(index == selectIndex);
                }).AddTo(buttonGameObject);
            }

            return buttons;
        }

        public void SetActive(bool active)
        {
            gameObject.SetActive(active);
        }

        public void SetType(EquipmentType equipmentType, AccessoryParts accessoryParts = AccessoryParts.Unknown)
        {
            this.equipmentType = equipmentType;
            this.accessoryParts = accessoryParts;
        }

        void OnDestroy()
        {
            gridScrollView.DestroyButtons();
        }
    }
}
