/*
 * Serializable record for one tip page. It holds a category, string entry keys for the category
 * name, title, description and image, and a page number used for ordering. The fields are
 * serialized for inspector editing, and the constructor sets all of them for data built in code.
 */
using UnityEngine;

namespace Gardador.SBW
{
    [System.Serializable]
    public class TipsData : ITipsData
    {
        // ヒントの種類
        [SerializeField] private TipsCategory category;
        // ヒントのカテゴリ名があるキー
        [SerializeField] private string categoryEntryKey;
        // ヒントのタイトルがあるキー
        [SerializeField] private string titleEntryKey;
        // ヒントの説明がある文があるキー
        [SerializeField] private string descriptionEntryKey;
        // ヒントの説明を補足する画像
        [SerializeField] private string tipsSpriteEntrykey;
        // ヒント説明のページ
        [SerializeField] private int page;

        public TipsCategory Category => category;

        public string CategoryEntryKey => categoryEntryKey;
        public string TitleEntryKey => titleEntryKey;
        public string DescriptionEntryKey => descriptionEntryKey;
        public string TipsSpriteEntryKey => tipsSpriteEntrykey;
        /// <summary>
        /// Orders tips within a dialog, since TipsDialogData sorts them by this value in ascending
        /// order.
        /// </summary>
        public int Page => page;
        

        public TipsData(TipsCategory category, string categoryEntryKey, string titleEntryKey,
            string descriptionEntryKey, string tipsSpriteEntryKey, int page)
        {
            this.category = category;
            this.categoryEntryKey = categoryEntryKey;
            this.titleEntryKey = titleEntryKey;
            this.descriptionEntryKey = descriptionEntryKey;
            this.tipsSpriteEntrykey = tipsSpriteEntryKey;
            this.page = page;
        }
    }
}
