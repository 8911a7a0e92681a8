/*
 * Holds the display and purchase state of one collection item, filled through its setters and read
 * through getter-only properties. CollectionListItemContentBuilder fills it in one pass, and
 * IsPurchasable combines four of its flags into one answer.
 */
namespace Gardador.SBW
{
    /// <summary>
    /// コレクションのアイテム情報をJsonから抜き出したDTOです
    /// </summary>
    public class CollectionListItemContent
    {
        /// <summary> アイテム情報のデータ </summary>
        public ItemData ItemData { get; private set; }

        public void SetItemData(ItemData itemData)
        {
            this.ItemData = itemData;
        }

        /// <summary> カバー部分の種別 </summary>
        public CollectionListItem.CoverType CoverType { get; private set; }
        public void SetCoverType(CollectionListItem.CoverType coverType)
        {
            this.CoverType = coverType;
        }

        /// <summary> アイテムの１から始まるアイテムリストの中の番号 </summary>
        public string IndexText { get; private set; }
        public void SetIndexText(string indexText)
        {
            this.IndexText = indexText;
        }

        /// <summary> アイテムの名前のエントリキー </summary>
        public string NameEntryKey { get; private set; }
        public void SetNameEntryKey(string nameEntryKey)
        {
            this.NameEntryKey = nameEntryKey;
        }

        /// <summary> 参照するローカライズのテーブル名 </summary>
        public string TableReference { get; private set; }
        public void SetTableReference(string tableReference)
        {
            this.TableReference = tableReference;
        }

        /// <summary> アイテムを解禁するうえで必要なコインの数です </summary>
        public int Price { get; private set; }
        public void SetPrice(int price)
        {
            this.Price = price;
        }

        /// <summary>
        /// プレイヤーが購入可能か
        /// </summary>
        public bool IsPlayerPurchasable { get; private set; }
        public void SetIsPlayerPurchasable(bool isPurchasable)
        {
            this.IsPlayerPurchasable = isPurchasable;
        }

        /// <summary>
        /// アイテムが購入可能か
        /// </summary>
        public bool IsPurchasablePrice { get; private set; }

        /// <summary>
        /// シャチコインでアイテムが購入可能かどうかの設定
        /// </summary>
        public void SetIsPurchasablePrice(bool isPurchasable)
        {
            this.IsPurchasablePrice = isPurchasable;
        }

        /// <summary>
        /// ロック解除条件を表す文章
        /// </summary>
        public object[] WorldLockTextArguments { get; private set; }

        /// <summary>
        /// ロック文章表示時に埋め込むクリアワールド数の挿入
        /// </summary>
        public void SetWorldLockTextArguments(object[] worldLockTextArgs)
        {
            this.WorldLockTextArguments = worldLockTextArgs;
        }

        /// <summary>
        /// アイテムが獲得済みか
        /// </summary>
        public bool IsObtained { get; private set; }
        public void SetIsObtained(bool isObtained)
        {
            IsObtained = isObtained;
        }

        /// <summary> ショップのアイテムかどうか</summary>
        public bool IsShopItem { get; private set; }
        public void SetIsShopItem(bool isShopItem)
        {
            this.IsShopItem = isShopItem;
        }

        /// <summary>
        /// ワールドクリアによる解禁が済んでいるか
        /// </summary>
        public bool IsShopItemUnlocked { get; private set; }
        public void SetIsShopItemUnlocked(bool isShopItemUnlocked)
        {
            this.IsShopItemUnlocked = isShopItemUnlocked;
        }

        /// <summary>
        /// 購入可能な状態かどうか
        /// </summary>
        public bool IsPurchasable
            =>  this.IsShopItem
                && this.IsShopItemUnlocked
                && this.IsPurchasablePrice
                && this.IsPlayerPurchasable;
    }
}
