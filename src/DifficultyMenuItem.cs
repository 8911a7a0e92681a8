/*
 * Shows one difficulty entry in two looks, a selected copy and an unselected copy, and keeps
 * exactly one of them visible. Each setter writes the same localization key or sprite into both
 * copies, so switching selection never shows stale text or a stale icon.
 */
using System;
using System.Runtime.CompilerServices;
using Gardador.SBW.Sound;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.UI;
using Zenject;

namespace Gardador.SBW
{
    public class DifficultyMenuItem : MonoBehaviour, IDifficultyMenuItemSetter, IDifficultyMenuItem
    {
        [SerializeField]
        private UIButton button;
        [SerializeField]
        private MenuItem selectedItem;
        [SerializeField]
        private MenuItem unselectedItem;

        public IUIButtonSetter Button => button;

        /// <summary>
        /// Turns on the frame, type text, description text and coin icon of one copy and turns off
        /// the same four in the other. Passing false shows the unselected look.
        /// </summary>
        public void SetActiveSelectedMenuItem(bool isSelected)
        {
            SetActiveMenuItem(selectedItem, isSelected);
            SetActiveMenuItem(unselectedItem, !isSelected);

            return;

            void SetActiveMenuItem(MenuItem menuItem, bool isActive)
            {
                menuItem.Frame.SetActive(isActive);
                menuItem.TypeText.gameObject.SetActive(isActive);
                menuItem.DescriptionText.gameObject.SetActive(isActive);
                menuItem.CoinIcon.gameObject.SetActive(isActive);
            }
        }

        /// <summary>
        /// Both copies get the key, so the type name is the same whichever look is active.
        /// </summary>
        public void SetTypeTextEntryKey(string key)
        {
            selectedItem.TypeText.SetEntry(key);
            unselectedItem.TypeText.SetEntry(key);
        }

        public void SetDescriptionTextEntryKey(string key)
        {
            selectedItem.DescriptionText.SetEntry(key);
            unselectedItem.DescriptionText.SetEntry(key);
        }

        public void SetCoinIconSprite(Sprite sprite)
        {
            selectedItem.CoinIcon.sprite = sprite;
            unselectedItem.CoinIcon.sprite = sprite;
        }

        /// <summary>
        /// Groups the four visuals of one look, so that both copies are set up in the inspector the
        /// same way.
        /// </summary>
        [Serializable]
        public class MenuItem
        {
            [SerializeField]
            private GameObject frame;
            [SerializeField]
            private LocalizeString typeText;
            [SerializeField]
            private LocalizeString descriptionText;
            [SerializeField]
            private Image coinIcon;

            public GameObject Frame => frame;
            public LocalizeString TypeText => typeText;
            public LocalizeString DescriptionText => descriptionText;
            public Image CoinIcon => coinIcon;
        }
    }
}
