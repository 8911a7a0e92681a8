/*
 * Category tab for the collection screen. It stores its category type, takes a localization key
 * for its name plus two icon sprites, and switches between a selected and an unselected look
 * through OnSelect and OnDeselect.
 */
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace Gardador.SBW
{
    public class CollectionCategoryButton : MonoBehaviour, ICollectionCategoryButtonSetter, ICollectionCategoryButton
    {
        [SerializeField] private LocalizeString localizeString;
        [SerializeField] private Image selectedIcon;
        [SerializeField] private Image unselectedIcon;
        [SerializeField] private UIButton button;
        private CollectionCategoryType categoryType;

        public IUIButtonSetter Button => button;
        public CollectionCategoryType CategoryType => categoryType;

        public void SetCategoryType(CollectionCategoryType type) =>
            categoryType = type;

        public void OnSelect() =>
            SetSelectUI(true);

        public void OnDeselect() =>
            SetSelectUI(false);

        public void SetNameEntryKey(string key) =>
            localizeString.SetEntry(key);

        public void SetSpriteSelectedIcon(Sprite sprite) =>
            this.selectedIcon.sprite = sprite;

        public void SetSpriteUnselectedIcon(Sprite sprite) =>
            this.unselectedIcon.sprite = sprite;

        /// <summary>
        /// Exactly one icon object is active at a time, and the name label shows only while
        /// selected. A deselected tab therefore shows just its unselected icon.
        /// </summary>
        private void SetSelectUI(bool isSelect)
        {
            selectedIcon.gameObject.SetActive(isSelect);
            unselectedIcon.gameObject.SetActive(!isSelect);
            localizeString.gameObject.SetActive(isSelect);
        }
    }
}
