/*
 * Spawns field items and present boxes either plainly or as drops at a position. It also drops an
 * existing item object from a spawn position, returning its FieldObjectDroper, and creates
 * forced-acquisition drops whose delay defaults to 1.5.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Gardador.SBW
{
    public interface IFieldItemSpawner
    {
        IFieldItemObject SpawnItem(ItemID itemID);
        IFieldItemObject SpawnPresentBox(IEnumerable<ItemID> itemIDs, bool isGold);
        IFieldItemObject SpawnDropItem(ItemID itemID, Vector3 position);
        IFieldItemObject SpawnDropPresentBox(IEnumerable<ItemID> itemIDs, Vector3 position, bool isGold);
        
        FieldObjectDroper DropItem(IFieldItemObject itemObj, Vector3 spawnPos);

        IFieldItemObject DropItemForcedAcquisition(ItemID itemID, Vector3 spawnPos, float delay = 1.5f);
        IFieldItemObject DropPresentBoxForcedAquisition(IEnumerable<ItemID> itemIDs, Vector3 spawnPos, bool isGold, float delay = 1.5f);
    }
}
