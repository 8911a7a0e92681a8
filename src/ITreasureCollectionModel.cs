/*
 * Treasure collection screen state: a stream of the model prefab to show, a hide-screen signal,
 * page keys, UI actions, the treasure item list, the preview, and an ownership check by item ID.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.InputSystem;

namespace Gardador.SBW
{
    public interface ITreasureCollectionModel
    {
        IObservable<GameObject> OnSelectModelPrefab { get; }
        IObservable<Unit> OnHideScreen { get; }
        string MainPageContainerKey { get; }
        string ModelViewerContainerKey { get; }
        Gardador.SBW.InputImposter.InputActions.UIActions UIActions { get; }
        string ModelNameListPageKey { get; }
        string TreasureCollectionExpandPageKey { get; }
        TreasureItemData[] TreasureItems { get; }
        ITreasurePreview TreasurePreview { get; }

        bool HasItem(ItemID itemId);
    }
}
