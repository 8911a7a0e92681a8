/*
 * Generates equipment preview instances, optionally offset, and their lights, using master data
 * that supplies the preview and lights prefabs and a texture size. Each preview can be activated
 * through IModelPreviewSetter and applies a player's equipment slot.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public interface IEquipmentPreviewGenerator
    {
        /// <summary>
        /// The offset defaults to the zero vector.
        /// </summary>
        IEquipmentPreviewSetter Generate(Vector3 offset = default);
        
        GameObject CreateLights();
    }

    public interface IEquipmentPreviewMasterData
    {
        EquipmentPreview EquipmentPreviewPrefab { get; }
        GameObject EquipmentPreviewLightsPrefab { get; }
        Vector2Int TextureSize { get; }
    }

    public interface IEquipmentPreviewSetter : IModelPreviewSetter, IModelPreview
    {
        void ApplyEquipment(int playerID, EquipmentSlot slot);
    }
}
