/*
 * Returns the equipment slot at an index.
 */
namespace Gardador.SBW
{
    public interface IPlayerEquipmentSlotList
    {
        EquipmentSlot GetEquipmentSlot(int index);
    }
}
