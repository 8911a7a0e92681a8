/*
 * Creates field item objects under a parent from a container, from a single item id, or as a
 * present box of several ids with a gold flag.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Gardador.SBW
{
    public interface IFieldItemFactory
    {
        IFieldItemObject Create(FieldItemContainer container, Transform parent);
        IFieldItemObject CreateItem(ItemID itemID, Transform parent);
        IFieldItemObject CreatePresentBox(IEnumerable<ItemID> itemIDs, Transform parent, bool isGold);
    }
}
