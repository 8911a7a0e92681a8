/*
 * Page view for the equipment lists. It holds one tab view per equipment type and accessory part
 * pair, plus a row of category panels. Both are instantiated from prefabs through the Zenject
 * container, which fills their injected fields. A presenter creates the tabs and panels, then
 * calls SelectPanel and SetActiveTabViews to show the chosen category. The lifecycle overrides
 * scroll each tab to its remembered button before entry, select the first tab's remembered button
 * after entry, and hide the name panel on exit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityScreenNavigator.Runtime.Core.Page;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    /// 各装備リストページのView基底クラス
    /// </summary>
    public class EquipmentListPageView : Page
    {
        [SerializeField]
        EquipmentListTabView tabViewPrefab;

        [SerializeField]
        EquipmentCategoryPanel categoryPanelPrefab;

        [SerializeField]
        EquipmentNamePanel namePanel;

        [SerializeField]
        Transform tabViewRoot;

        [SerializeField]
        Transform categoryPanelRoot;

        [Inject]
        DiContainer container;

        /// <summary>
        /// Kept in creation order; SelectFirstButton depends on index 0 being the first tab
        /// created. The capacity of 6 is only an initial size, and the lists grow past it.
        /// </summary>
        readonly List<IEquipmentListTabViewSetter> tabViews = new List<IEquipmentListTabViewSetter>(6);

        readonly List<IEquipmentCategoryPanelSetter> panels = new List<IEquipmentCategoryPanelSetter>(6);

        public IEquipmentNamePanel NamePanel => namePanel;
 
        /// <summary>
        /// Scrolls each tab to its remembered index before the page appears. Tabs without buttons
        /// are skipped because there is nothing to scroll to.
        /// </summary>
        public override IEnumerator WillPushEnter()
        {
            foreach (var tabView in tabViews)
            {
                if (tabView.ScrollView.Buttons.Count != 0)
                {
                    tabView.ScrollView.Scroll(tabView.ScrollView.SelectButtonIndex.Value, false);
                }
            }

            yield break;
        }

        /// <summary>
        /// Same restore as on push, for returning to this page.
        /// </summary>
        public override IEnumerator WillPopEnter()
        {
            foreach (var tabView in tabViews)
            {
                if (tabView.ScrollView.Buttons.Count != 0)
                {
                    tabView.ScrollView.Scroll(tabView.ScrollView.SelectButtonIndex.Value, false);
                }
            }

            yield break;
        }

        /// <summary>
        /// The name panel is hidden before the page leaves.
        /// </summary>
        public override IEnumerator WillPushExit()
        {
            namePanel.Hide();
            yield break;
        }

        public override IEnumerator WillPopExit()
        {
            namePanel.Hide();
            yield break;
        }

        /// <summary>
        /// Selection waits until entry finishes.
        /// </summary>
        public override void DidPushEnter()
        {
            SelectFirstButton();
        }

        public override void DidPopEnter()
        {
            SelectFirstButton();
        }

        /// <summary>
        /// Clears the buttons of every tab but keeps the tab views and panels.
        /// </summary>
        public void DestroyButtons()
        {
            for (int i = 0; i < tabViews.Count; i++)
            {
                tabViews[i].ScrollView.DestroyButtons();
            }
        }

        // ---------------------------------------
        //                 Public
        // ---------------------------------------

        public IEquipmentListTabViewSetter CreateTabView(EquipmentType equipmentType, AccessoryParts accessoryParts = AccessoryParts.Unknown)
        {
            // Get-or-create: repeat calls for the same type and part return the existing tab, so
            // no pair gets two tabs.
            var tabView = FindTabView(equipmentType, accessoryParts);

            if (tabView == null)
            {
                tabView = container.InstantiatePrefabForComponent<IEquipmentListTabViewSetter>(tabViewPrefab, tabViewRoot);

                tabView.SetType(equipmentType, accessoryParts);

                tabViews.Add(tabView);
            }

            return tabView;
        }

        public IEquipmentCategoryPanelSetter CreateCategoryPanel()
        {
            // Unlike CreateTabView, this always creates a new panel with no duplicate check.
            var panel = container.InstantiatePrefabForComponent<IEquipmentCategoryPanelSetter>(categoryPanelPrefab, categoryPanelRoot);

            panels.Add(panel);

            return panel;
        }

        public void SelectPanel(EquipmentType equipmentType, AccessoryParts accessoryParts = AccessoryParts.Unknown)
        {
            foreach (var panel in panels)
            {
                // Only panels matching both type and part get the frame, icon color and name; all
                // others are switched off.
                bool select = panel.EquipmentType == equipmentType && panel.AccessoryParts == accessoryParts;

                panel.SetEnableSelectionFrame(select);
                panel.SetIconColor(select);
                panel.SetEnableNameText(select);
            }
        }

        public void SetActiveTabViews(bool isSelectActivePanelButton, EquipmentType equipmentType, AccessoryParts accessoryParts = AccessoryParts.Unknown)
        {
            foreach (var tabView in tabViews)
            {
                // Only the matching tab is shown. With the flag set, its remembered button is also
                // reselected.
                bool isActive = tabView.EquipmentType == equipmentType && tabView.AccessoryParts == accessoryParts;
                tabView.SetActive(isActive);

                if (isActive && isSelectActivePanelButton)
                {
                    tabView.ScrollView.SelectButton(tabView.ScrollView.SelectButtonIndex.Value);
                }
            }
        }

        public IEquipmentListTabViewSetter FindTabView(EquipmentType equipmentType, AccessoryParts accessoryParts = AccessoryParts.Unknown)
        {
            return tabViews.Find(x => x.EquipmentType == equipmentType && x.AccessoryParts == accessoryParts);
        }

        void SelectFirstButton()
        {
            // This is the first tab created, not necessarily the active one. If no tab exists,
            // indexing throws ArgumentOutOfRangeException.
            var scrollView = tabViews[0].ScrollView;

            scrollView.SelectButton(scrollView.SelectButtonIndex.Value);
        }

        void OnDestroy()
        {
            // Drops the container reference on destroy.
            container = null;
        }
    }
}
