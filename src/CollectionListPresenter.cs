/*
 * Connects a collection list view to its model. Initialize runs first: it hides the previews and
 * binds the description text to the category's table. After that, OnSelect and OnPurchase bring
 * the list, description, key guide and preview in line with the chosen item.
 */
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    public class CollectionListPresenter : MonoBehaviour
    {
        [SerializeField]
        private CollectionList collectionList = default;
        [SerializeField]
        private CollectionPreviewImageUpdater previewImageUpdater = default;
        [SerializeField]
        private CollectionListDecideKeyGuide decideKeyGuide = default;
        [SerializeField]
        private LocalizeString descriptionLocalizeString = default;

        /// <summary>
        /// Format pattern for the description entry; an item ID of 12 gives the entry
        /// "12_Description".
        /// </summary>
        private static readonly string DescriptionEntryKey = "{0}_Description";

        [Inject]
        private ICollectionListModelSetter model;

        public CollectionListDecideKeyGuide DecideKeyGuide => decideKeyGuide;

        public CollectionList CollectionList => collectionList;

        /// <summary>
        /// 初期化
        /// </summary>
        public void Initialize(ItemType type)
        {
            previewImageUpdater.Initialize();
            descriptionLocalizeString.SetTable(model.GetTableReference(type));
        }

        /// <summary>
        /// アンロックを購入する
        /// </summary>
        /// <param name="content">アンロックする内容</param>
        public void OnPurchase(CollectionListItemContent content)
        {
            // After the purchase the list is refreshed and the preview is switched to the None
            // cover, the uncovered state; the key guide is left as it was.
            model.OnPurchase(content);
            collectionList.RefreshItems();
            previewImageUpdater.OnUpdate(CollectionListItem.CoverType.None);
        }

        /// <summary>
        /// リストアイテムを選択する
        /// </summary>
        /// <param name="index">選択するリストアイテムのインデックス</param>
        public void OnSelect(int index, CollectionListItemContent content)
        {
            // Order is list selection, then description, key guide visibility, the preview for the
            // item's cover, and finally the world lock text arguments.
            collectionList.OnSelect(index);
            descriptionLocalizeString.SetEntry(string.Format(DescriptionEntryKey, content.ItemData.ID));
            decideKeyGuide.UpdateActive(content.CoverType);
            previewImageUpdater.OnUpdate(content.CoverType);
            previewImageUpdater.UpdateWorldLockText(content.WorldLockTextArguments);
        }
    }
}
