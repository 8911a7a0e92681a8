/*
 * Swaps the accessory objects on a player model, one per body slot. The public SetAccessory routes
 * by the item's Parts, clears that slot, loads a prefab from the injected repository by item ID
 * and player index, and instantiates it. Head, face and neck items are parented under the head
 * transform. Hand and foot items stay under this object, and their skinned meshes are rebound to
 * the body's bones; the base hand or foot mesh may be hidden. Each slot field tracks the single
 * object spawned for it.
 */
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    public class PlayerAccessoryChanger : MonoBehaviour
    {
        [SerializeField] Transform head;

        [SerializeField] SkinnedMeshRenderer hand;
        [SerializeField] SkinnedMeshRenderer foot;

        GameObject headAccessory;
        GameObject faceAccessory;
        GameObject neckAccessory;
        GameObject handAccessory;
        GameObject footAccessory;

        [Inject] IEquipmentPrefabRepository equipmentPrefabRepository;

        public void SetAccessory(EquipmentAccessoryItemData accessoryItemData, int playerIndex)
        {
            // A null item returns without touching any slot, so an equipped accessory stays; call
            // RemoveAccessory to clear it.
            if (accessoryItemData != null)
            {
                SetAccessory(accessoryItemData.Parts, accessoryItemData, playerIndex);
            }
        }

        public void RemoveAccessory(AccessoryParts parts)
        {
            // For hand and foot, the base body mesh is shown again, because spawning may have
            // hidden it; None falls through unchanged.
            switch (parts)
            {
                case AccessoryParts.Head:
                    Destroy(headAccessory);
                    headAccessory = null;
                    break;
                case AccessoryParts.Face:
                    Destroy(faceAccessory);
                    faceAccessory = null;
                    break;
                case AccessoryParts.Neck:
                    Destroy(neckAccessory);
                    neckAccessory = null;
                    break;
                case AccessoryParts.Hand:
                    Destroy(handAccessory);
                    handAccessory = null;
                    hand.gameObject.SetActive(true);
                    break;
                case AccessoryParts.Foot:
                    Destroy(footAccessory);
                    footAccessory = null;
                    foot.gameObject.SetActive(true);
                    break;
            }
        }

        void SetAccessory(AccessoryParts parts, EquipmentAccessoryItemData accessoryItemData, int playerIndex)
        {
            // Clearing first destroys the old object and restores the body mesh before the new one
            // spawns, so a slot never holds two accessories.
            RemoveAccessory(parts);

            if (accessoryItemData != null)
            {
                var prefab = equipmentPrefabRepository.LoadPrefab(accessoryItemData.ID, playerIndex);
                SpawnAccessory(parts, prefab);
            }

        }

        void SpawnAccessory(AccessoryParts parts, GameObject prefab)
        {
            // It is spawned under this transform and reparented per slot below; its local position
            // and rotation are overwritten at the end.
            var accessory = Instantiate(prefab, transform);
            switch (parts)
            {
                case AccessoryParts.Head:
                    headAccessory = accessory;
                    accessory.transform.SetParent(head);
                    break;
                case AccessoryParts.Face:
                    faceAccessory = accessory;
                    accessory.transform.SetParent(head);
                    break;
                case AccessoryParts.Neck:
                    neckAccessory = accessory;
                    accessory.transform.SetParent(head);
                    break;
                case AccessoryParts.Hand:
                    handAccessory = accessory;
                    accessory.transform.SetParent(transform);

                    var handPartsSpawner = accessory.GetComponent<EquipmentAccessory>();
                    // The accessory's IsPartsMeshVisible flag decides whether the body's own hand
                    // mesh stays shown beside it.
                    hand.gameObject.SetActive(handPartsSpawner.IsPartsMeshVisible);
                    foreach (var h in handPartsSpawner.MeshRenderers)
                    {
                        // Sharing the body renderer's bone array makes the accessory deform with
                        // the same skeleton; bone order must match by index.
                        h.bones = hand.bones;
                    }

                    break;
                case AccessoryParts.Foot:
                    footAccessory = accessory;
                    accessory.transform.SetParent(transform);

                    var footPartsSpawner = accessory.GetComponent<EquipmentAccessory>();
                    foot.gameObject.SetActive(footPartsSpawner.IsPartsMeshVisible);
                    foreach (var f in footPartsSpawner.MeshRenderers)
                    {
                        f.bones = foot.bones;
                    }

                    break;
            }

            // The prefab asset's own position and rotation are reused as the offset relative to
            // the new parent.
            accessory.transform.localPosition = prefab.transform.position;
            accessory.transform.localRotation = prefab.transform.rotation;
        }

    }
}
