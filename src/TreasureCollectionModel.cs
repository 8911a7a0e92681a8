/*
 * Holds treasure collection screen state and reaches into injected data. It exposes container
 * keys, the treasure item list and input actions. Selecting a list item either loads that item's
 * model prefab through an owned Addressable loader and publishes it on OnSelectModelPrefab, or
 * destroys the preview. Hide requests go out on OnHideScreen, and OnDestroy clears the loader.
 */
#nullable enable
using System;
using System.Linq;
using Cysharp.Threading.Tasks;
using Gardador.SBW.InputImposter;
using UniRx;
using UnityEngine;
using UnityEngine.AddressableAssets;
using Zenject;

namespace Gardador.SBW
{
    public class TreasureCollectionModel : ITreasureCollectionModelSetter, ITreasureCollectionModel
    {
        [Inject]
        private IMainContainerKeyData mainContainerKeyData = default!;

        [Inject]
        private IModelViewerMasterData modelViewerMasterData = default!;

        [Inject]
        private ITitleSubMenuModelSetter titleSubMenuModel = default!;

        [Inject]
        private IItemListData itemListData = default!;

        [Inject]
        private ITreasurePreview treasurePreview = default!;

        [Inject]
        private ICollectionModel collectionModel = default!;

        [Inject]
        private IItemConditionRepository conditionRepository = default!;

        /// <summary>
        /// TreasureCollectionPresenter subscribes to this and passes each prefab to the preview's
        /// CreateModel.
        /// </summary>
        private readonly Subject<GameObject> onSelectModelPrefab = new();

        private readonly Subject<Unit> onHideScreen = new();

        /// <summary>
        /// Owned by this model; OnDestroy clears it.
        /// </summary>
        private readonly AddressableAssetLoader assetLoader = new();

        public IObservable<GameObject> OnSelectModelPrefab => onSelectModelPrefab;

        public IObservable<Unit> OnHideScreen => onHideScreen;

        public string MainPageContainerKey => mainContainerKeyData.MainPageContainerKey;

        public string ModelViewerContainerKey => modelViewerMasterData.ModelViewerContainerKey;

        public InputActions.UIActions UIActions => collectionModel.UIActions;

        public string ModelNameListPageKey => modelViewerMasterData.ModelNameListPageKey;

        public string TreasureCollectionExpandPageKey => modelViewerMasterData.TreasureCollectionExpandPageKey;

        public TreasureItemData[] TreasureItems => itemListData.TreasureItems;

        public ITreasurePreview TreasurePreview => treasurePreview;

        public bool HasItem(ItemID itemId) => conditionRepository.HasItem(itemId);

        public void SetTreasurePreview(ICollectionListItem item)
        {
            // Only uncovered items (cover None) get a 3D model; any other cover hides the preview
            // entirely.
            if (item.Content.CoverType == CollectionListItem.CoverType.None)
            {
                NotifySelectedModelPrefab(item.Content.ItemData.ID);
            }
            else
            {
                // Covered items destroy the preview directly, not through OnHideScreen.
                treasurePreview.Destroy();
            }
        }

        public void ResetTitleMenuButtonList() => titleSubMenuModel.ResetTitleMenuButtonList();

        public void ResetTitleMenuCursor() => titleSubMenuModel.ResetTitleMenuCursor();

        public void NotifyHideScreen() => onHideScreen.OnNext(Unit.Default);

        /// <summary>
        /// TreasureCollectionPresenter calls this from its own OnDestroy.
        /// </summary>
        public void OnDestroy() => assetLoader.Clear();

        private void NotifySelectedModelPrefab(ItemID itemId)
        {
            // Takes the first entry whose item id matches. With no entry, nothing is published and
            // the current preview stays as it is.
            var modelViewerData = modelViewerMasterData.ModelViewerDataList.FirstOrDefault(data => data.ItemId == itemId);
            if (modelViewerData == null)
                return;

            // The prefab returned by the loader is passed straight to subscribers.
            onSelectModelPrefab.OnNext(assetLoader.Load<GameObject>(modelViewerData.ModelReference));
        }
    }
}
