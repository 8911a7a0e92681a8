/*
 * Builds a player model under a given parent through the Zenject container, so injected fields on
 * the spawned prefab get filled. A costume slot uses the costume prefab as is. Otherwise the
 * default prefab is spawned, and each accessory part except None is applied from the slot.
 */
using Zenject;
using UnityEngine;

namespace Gardador.SBW
{
    public class PlayerModelGenerator : IPlayerModelGenerator, System.IDisposable
    {

        [Inject]
        IPlayerModelPrefabRepository modelPrefabRepository;

        [Inject] DiContainer container;

        public PlayerModel Generate(EquipmentSlot slot, int playerIndex, Transform parent)
        {
            PlayerModel model = null;

            if (slot.IsCostume)
            {
                var costumeModelPrefab = modelPrefabRepository.GetCostumeModel(slot.Costume, playerIndex);

                model = container.InstantiatePrefabForComponent<PlayerModel>(costumeModelPrefab, parent);
            }
            else
            {
                var defaultModelPrefab = modelPrefabRepository.GetDefaultModel(playerIndex);

                model = container.InstantiatePrefabForComponent<PlayerModel>(defaultModelPrefab, parent);

                // The default prefab must carry a PlayerAccessoryChanger for the loop below to
                // run.
                var accessoryChanger = model.gameObject.GetComponent<PlayerAccessoryChanger>();

                foreach (AccessoryParts parts
                    in System.Enum.GetValues(typeof(AccessoryParts)))
                {
                    if (parts == AccessoryParts.None)
                    {
                        continue;
                    }
                    // A null item for a part is ignored by SetAccessory, so that part stays bare
                    // on the fresh model.
                    accessoryChanger.SetAccessory(slot.GetAccessory(parts), playerIndex);
                }
            }

            return model;
        }

        public void Dispose()
        {
            // Releases the container reference, so Generate must not be called after Dispose.
            container = null;
        }

    }
}
