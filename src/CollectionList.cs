/*
 * Builds and drives a scrolling list of collection entries. Each entry is an ItemContext that
 * pairs a button, its content and an item view created lazily under the button. Initialize passes
 * the scroll view only the buttons that exist when it is called, so CreateButtons comes first.
 * Selecting scrolls to the entry, tells its item and moves the cursor; RefreshItems rebuilds every
 * content and reselects.
 */
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityScreenNavigator.Runtime.Core.Page;
using Zenject;
using Object = UnityEngine.Object;

namespace Gardador.SBW
{
    public class CollectionList : MonoBehaviour
    {
        [SerializeField] private VerticalScrollView verticalScrollView;
        [SerializeField] private Cursor cursor;
        [SerializeField] private CollectionListButton buttonPrefab;
        [SerializeField] private CollectionListItem itemPrefab;
        [SerializeField] private TMPro.TMP_Text collectedCountText;

        [Inject] private DiContainer container;
        [Inject] private ICollectionListItemContentBuilder contentBuilder;

        private readonly List<ItemContext> contexts = new();
        /// <summary>
        /// The selection index is kept by the scroll view; this list only reads it.
        /// </summary>
        private int SelectButtonIndex => verticalScrollView.SelectButtonIndex.Value;

        public IScrollViewSetter ScrollView => verticalScrollView;
        public ICursor Cursor => cursor;

        public void Initialize()
        {
            verticalScrollView.Initialize(itemPrefab.gameObject, contexts.Select(x => x.Button.Button).ToList());
        }

        public void AddLifecycleEvent(Page page)
        {
            verticalScrollView.AddLifecycleEvent(page);
        }

        public void RemoveLifecycleEvent(Page page)
        {
            verticalScrollView.RemoveLifecycleEvent(page);
        }

        public void DestroyCursor()
        {
            Object.Destroy(cursor.gameObject);
        }

        public ICollectionListButton[] CreateButtons(ItemData[] dataArray)
        {
            return CreateButtons(dataArray, _ => true);
        }

        public ICollectionListButton[] CreateButtonsByViewCount(ItemData[] dataArray)
        {
            // Admits indices 0 through ViewCount, so ViewCount 5 creates six items; the index
            // counts within this call's array, not the whole list.
            return CreateButtons(dataArray, index => verticalScrollView.ViewCount >= index);
        }

        private ICollectionListButton[] CreateButtons(ItemData[] dataArray, System.Func<int, bool> createItemPredicate)
        {
            for (var i = 0; i < dataArray.Length; i++)
            {
                var button = container.InstantiatePrefabForComponent<ICollectionListButton>(buttonPrefab, verticalScrollView.Content);

                var data = dataArray[i];
                // Positions are 1-based across all entries, so after 10 earlier entries the first
                // new one is numbered 11.
                var content = contentBuilder.Build(data, contexts.Count + 1);
                var context = new ItemContext();
                context.SetButton(button);
                context.SetContent(content);
                contexts.Add(context);

                if (createItemPredicate?.Invoke(i) == true)
                {
                    context.CreateItem(itemPrefab);
                }
            }

            // Returns the buttons of every entry, including those from earlier calls.
            return contexts.Select(context => context.Button).ToArray();
        }

        public void CreateVisibleRangeItems(int index)
        {
            var range = (ScrollView as VerticalScrollView).ViewCount;
            // max is the lower bound and min the upper: with ViewCount 5 and 20 entries, index 2
            // covers 0-7 and index 18 covers 13-19; an empty list gives an upper bound of -1 and
            // creates nothing.
            var max = Mathf.Max(index - range, 0);
            var min = Mathf.Min(index + range, contexts.Count - 1);

            for (var i = max; i <= min; i++)
            {
                contexts[i].CreateItem(itemPrefab);
            }
        }

        public ICollectionListItemSetter GetItem(int index)
        {
            // Null until an item has been created for that entry.
            return contexts[index].Item;
        }

        public void OnSelect(int index)
        {
            ScrollView.SetSelectIndex(index);
            ScrollView.Scroll(index, true);

            // The index is read back from the scroll view after being set; an entry without an
            // item gets no highlight and no cursor move.
            if (TryGetSelectedItem(out var item))
            {
                item.OnSelect();
                Cursor.SetPosition(contexts[SelectButtonIndex].Button.Button.Transform);
            }
        }

        public void OnDeselect(int index)
        {
            contexts[index].Item?.OnDeselect();
        }

        public void ReselectButton()
        {
            verticalScrollView.SelectButton(SelectButtonIndex);
        }

        public void RefreshItems()
        {
            for (var i = 0; i < contexts.Count; i++)
            {
                var context = contexts[i];
                // Rebuilding renumbers positions in list order and pushes the new content to any
                // item already created.
                var content = contentBuilder.Build(context.Content.ItemData, i + 1);
                context.SetContent(content);
            }

            UpdateCollectedCount();
            // Reselecting restores the scrolling name and cursor for the current entry after its
            // content changed.
            OnSelect(SelectButtonIndex);
        }

        public void UpdateCollectedCount()
        {
            var collectedCount = contexts.Where(x => x.Content.IsObtained).Count();
            collectedCountText.SetText($"{collectedCount} / {contexts.Count}");
        }

        private bool TryGetSelectedItem(out ICollectionListItemSetter item)
        {
            // An index past the end yields null rather than throwing.
            item = SelectButtonIndex >= contexts.Count ? null : contexts[SelectButtonIndex].Item;
            return item != null;
        }

        private void OnDestroy()
        {
            container = null;
        }

        public class ItemContext
        {
            public ICollectionListButton Button { get; private set; }
            public CollectionListItemContent Content { get; private set; }
            public ICollectionListItemSetter Item { get; private set; }

            public void SetButton(ICollectionListButton button)
            {
                Button = button;
            }

            /// <summary>
            /// An existing item is updated now; otherwise CreateItem applies this content later, so
            /// either order works.
            /// </summary>
            public void SetContent(CollectionListItemContent content)
            {
                Content = content;
                UpdateItemContent();
            }

            /// <summary>
            /// Keeps any existing item. The new item is parented under the button, which must be a
            /// CollectionListButton, and receives the content already set.
            /// </summary>
            public void CreateItem(CollectionListItem prefab)
            {
                if (Item != null)
                {
                    return;
                }

                var button = Button as CollectionListButton;
                Item = Object.Instantiate(prefab, button.transform);
                UpdateItemContent();
            }

            private void UpdateItemContent()
            {
                Item?.SetContent(Content);
            }
        }
    }
}
