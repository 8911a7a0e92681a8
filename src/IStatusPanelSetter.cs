/*
 * Adds attaching and destroying an equipment preview to the status panel.
 */
namespace Gardador.SBW
{
    public interface IStatusPanelSetter : IStatusPanel
    {
        void SetEquipmentPreview(IEquipmentPreviewSetter equipmentPreview);
        void DestroyEquipmentPreview();
    }
}
