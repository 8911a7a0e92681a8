/*
 * Displays one row of the tips list, either a category heading or a tip entry, from a
 * TipsOptionScrollItemContent. SetContent records the item type and sets the name through
 * LocalizeString for categories or through ScrollText with a fixed table for tips. It then
 * activates the matching child object, swaps between the name and a locked placeholder by the
 * unlock flag, and sets whether the button can be selected. OnSelect and OnDeselect start and stop
 * the scrolling name for tip items only, so they rely on SetContent having run first.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Gardador.SBW
{
    /// <summary>
    /// おすすめ情報スクロールアイテムViewクラス
    /// </summary>
    public class TipsOptionScrollItem : MonoBehaviour, ITipsOptionScrollItemSetter, ITipsOptionScrollItem
    {
        /// <summary>
        /// アイテムの種別
        /// </summary>
        public enum ItemType
        {
            /// <summary>
            /// カテゴリー
            /// </summary>
            Category,

            /// <summary>
            /// Tips
            /// </summary>
            Tips,
        }

        [SerializeField]
        private UIButton button;

        [SerializeField]
        private LocalizeString categoryNameText;

        [SerializeField]
        private ScrollText scrollText;

        [SerializeField]
        private GameObject lockNameText;
        
        [SerializeField]
        private GameObject categoryItem;

        [SerializeField]
        private GameObject tipsItem;

        /// <summary>
        /// This localization table is passed to ScrollText for tip titles only; category names use
        /// LocalizeString's own entry.
        /// </summary>
        private static readonly string TableReference = "TutorialTipsTitleText";

        private TipsOptionScrollItem.ItemType currentItemType;

        public IUIButtonSetter Button => this.button;

        /// <summary>
        /// カテゴリーの場合true
        /// </summary>
        private bool IsItemTypeCategory => this.currentItemType == TipsOptionScrollItem.ItemType.Category;

        /// <summary>
        /// Tipsの場合true
        /// </summary>
        private bool IsItemTypeTips => this.currentItemType == TipsOptionScrollItem.ItemType.Tips;

        /// <summary>
        /// おすすめ情報スクロールアイテムの見た目を更新
        /// 空の部分は更新しません
        /// 空にして更新する場合はエラーになります
        /// </summary>
        /// <param name="content">おすすめ情報スクロールアイテムのコンテンツ</param>
        public void SetContent(TipsOptionScrollItemContent content)
        {
            bool isUnlock = content.IsUnlock;

            this.currentItemType = content.Type;
            if (this.IsItemTypeTips)
            {
                this.scrollText.SetContent(TableReference, content.ItemNameEntryKey, null);
            }
            else
            {
                this.categoryNameText.SetEntry(content.ItemNameEntryKey);
            }
            
            this.categoryItem.SetActive(this.IsItemTypeCategory);
            this.tipsItem.SetActive(this.IsItemTypeTips);
            // The unlock flag hides the real name and shows lockNameText instead, for either item
            // type.
            this.scrollText.gameObject.SetActive(isUnlock);
            this.lockNameText.SetActive(!isUnlock);
            this.button.SetSelectable(content.IsSelectable);
        }

        /// <summary>
        /// 選択時
        /// </summary>
        public void OnSelect()
        {
            // Category rows have no scrolling name, so selection does nothing for them.
            if (this.IsItemTypeTips)
            {
                this.scrollText.Play();
            }
        } 

        /// <summary>
        /// 非選択時
        /// </summary>
        public void OnDeselect()
        {
            if (this.IsItemTypeTips)
            {
                this.scrollText.Stop();
            }
        }
    }
}
