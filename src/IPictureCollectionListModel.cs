/*
 * Read side of the picture list: the expand page key, picture items, and streams for a selected
 * prefab and for popping back to the main page.
 */
using System;
using UniRx;
using UnityEngine;

namespace Gardador.SBW
{
    public interface IPictureCollectionListModel
    {
        string PictureCollectionExpandPageKey { get; }

        PictureItemData[] PictureItems { get; }

        IObservable<GameObject> OnSelectPicturePrefab { get; }
        IObservable<Unit> OnMainPagePop { get; }
    }
}
