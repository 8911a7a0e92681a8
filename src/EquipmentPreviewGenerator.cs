/*
 * Builds equipment previews from a prefab and texture size held in master data. It instantiates
 * through the Zenject container so the preview's injected fields, such as the model generator, are
 * filled. A separate call instantiates the lights prefab.
 */
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    public class EquipmentPreviewGenerator : IEquipmentPreviewGenerator
    {
        [Inject]
        IEquipmentPreviewMasterData equipmentPreviewMasterData;
        [Inject]
        DiContainer container;

        public IEquipmentPreviewSetter Generate(Vector3 offset = default)
        {
            var previewPrefab = equipmentPreviewMasterData.EquipmentPreviewPrefab;
            var previewTextureSize = equipmentPreviewMasterData.TextureSize;

            var equipmentPreview = container.InstantiatePrefabForComponent<EquipmentPreview>(previewPrefab);
            // The offset is set as the local position before Create, so several previews can sit
            // apart from each other.
            equipmentPreview.transform.localPosition = offset;
            equipmentPreview.Create(previewTextureSize);

            return equipmentPreview;
        }

        public GameObject CreateLights()
        {
            var prefab = equipmentPreviewMasterData.EquipmentPreviewLightsPrefab;
            return container.InstantiatePrefab(prefab);
        }
    }
}
