/*
 * Builds and holds the difficulty menu items. The presenter calls CreateItem once per entry. Each
 * instance is made through the Zenject container so its injections resolve, and it is parented
 * under the scroll view content. Initialize then hands the items' buttons to the scroll view. The
 * view takes part in the scroll view's lifecycle events from Awake until OnDestroy.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SRF;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityScreenNavigator.Runtime.Core.Page;
using Zenject;

namespace Gardador.SBW
{
    public class DifficultyMenuPageView : Page
    {
        [SerializeField]
        private VerticalScrollView verticalScrollView;
        [SerializeField]
        private DifficultyMenuItem itemPrefab;
        [SerializeField]
        private AssetReferenceScene opDemoLoadSceneReference;
        [SerializeField]
        private RectTransform selectionFrame;
        [SerializeField]
        private GameObject root;
        [Inject]
        private DiContainer container;
        
        private readonly List<IDifficultyMenuItemSetter> items = new List<IDifficultyMenuItemSetter>();

        public IScrollViewSetter ScrollView => verticalScrollView;
        public AssetReferenceScene OpDemoLoadSceneReference => opDemoLoadSceneReference;
        public RectTransform SelectionFrame => selectionFrame;
        public GameObject Root => root;

        public override IEnumerator Initialize()
        {
            // ToList copies the buttons of the items created so far, so any item created after
            // this call is not in the list the scroll view receives.
            verticalScrollView.Initialize(itemPrefab.gameObject, items.Select(item => item.Button).ToList());
            yield break;
        }

        public IDifficultyMenuItemSetter CreateItem()
        {
            // Creating through the container rather than plain instantiation is what fills the
            // item's Inject fields.
            var item = container.InstantiatePrefabForComponent<IDifficultyMenuItemSetter>(itemPrefab, verticalScrollView.Content);
            items.Add(item);
            return item;
        }
        
        public void SetEnableAllButton(bool isEnabled)
        {
            foreach (var item in items)
            {
                item.Button.SetEnable(isEnabled);
            }
        }

        private void Awake()
        {
            verticalScrollView.AddLifecycleEvent(this);
        }

        private void OnDestroy()
        {
            verticalScrollView.RemoveLifecycleEvent(this);
            container = null;
        }
    }
}
