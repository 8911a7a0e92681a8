/*
 * Supplies picture items and announces picture selection. NotifySelectPicturePrefab loads the
 * selected item's model prefab and pushes it to OnSelectPicturePrefab subscribers. It also loads
 * the item's expand sprite into the expand model. Both loads go through one loader, which
 * OnDestroy clears.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.AddressableAssets;
using Zenject;

namespace Gardador.SBW
{
    public class PictureCollectionListModel : IPictureCollectionListModelSetter, IPictureCollectionListModel
    {
        [Inject] private IItemListData itemListData;
        [Inject] private IPictureCollectionMasterData pictureCollectionMasterData;
        [Inject] private IPictureCollectionExpandModelSetter pictureCollectionExpandModelSetter;

        private readonly Subject<GameObject> onSelectPicturePrefab = new Subject<GameObject>();
        private readonly Subject<Unit>    onMainPagePop             = new Subject<Unit>();

        private readonly AddressableAssetLoader assetLoader = new AddressableAssetLoader();

        public string         PictureCollectionExpandPageKey         => pictureCollectionMasterData.PictureCollectionExpandPageKey;
        public PictureItemData[] PictureItems                        => itemListData.PictureItems;
        public IObservable<GameObject> OnSelectPicturePrefab => onSelectPicturePrefab;
        public IObservable<Unit>    OnMainPagePop => onMainPagePop;


        public void NotifySelectPicturePrefab(int index)
        {
            // The index goes straight into the item array, so it must be within the bounds of
            // PictureItems.
            var pictureItemData = PictureItems[index];
            // Items with an empty prefab GUID are skipped entirely, so neither the preview nor the
            // expand sprite changes.
            if (pictureItemData.ModelPrefabAsset.AssetGUID == string.Empty)
            {
                Debug.LogWarning($"{pictureItemData.ID}にプレハブが設定されていないため、プレビューの切り替えを行いません");
                return;
            }

            onSelectPicturePrefab.OnNext(assetLoader.Load<GameObject>(pictureItemData.ModelPrefabAsset));
            // The expand sprite is loaded by its runtime key as a string, whereas the prefab is
            // loaded from its reference.
            pictureCollectionExpandModelSetter.SetSpriteExpandImage(assetLoader.Load<Sprite>(pictureItemData.ExpandImageSpriteAsset.RuntimeKey.ToString()));
           
        }

        public void NotifyMainPagePop()
        {
            onMainPagePop.OnNext(Unit.Default);
        }

        public void OnDestroy()
        {
            assetLoader.Clear();
        }
    }
}
