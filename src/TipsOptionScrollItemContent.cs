/*
 * Holds the data for one row of the tips list. It is filled once from a mutable BuildData object
 * into properties whose setters are private to this class.
 */
namespace Gardador.SBW
{
    /// <summary>
    /// おすすめ情報スクロールアイテムコンテント
    /// </summary>
    public class TipsOptionScrollItemContent
    {
        /// <summary>
        /// Null for category rows; for tip rows it holds the whole tip group, whose first entry
        /// gives the title key.
        /// </summary>
        public ITipsData[] TipsDataArray {get; private set; }
        public TipsOptionScrollItem.ItemType Type { get; private set; }
        public string ItemNameEntryKey { get; private set; }
        public bool IsSelectable { get; private set; }
        public bool IsUnlock { get; private set; }
        public TipsOptionScrollItemContent(BuildData data)
        {
            this.TipsDataArray = data.TipsDataArray;
            this.Type = data.Type;
            this.ItemNameEntryKey = data.ItemNameEntryKey;
            this.IsSelectable = data.IsSelectable;
            this.IsUnlock = data.IsUnlock;
        }

        /// <summary>
        /// おすすめ情報スクロールアイテムコンテントのデータ
        /// </summary>
        public class BuildData
        {
            public ITipsData[] TipsDataArray { get; set; }
            public TipsOptionScrollItem.ItemType Type { get; set; }
            public string ItemNameEntryKey { get; set; }
            public bool IsSelectable { get; set; }
            public bool IsUnlock { get; set; }
        }
    }
}
