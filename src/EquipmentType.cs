/*
 * The two equipment kinds, Costume (0, the default) and Accessory.
 */
namespace Gardador.SBW
{
    public enum EquipmentType
    {
        Costume,
        Accessory,
    }
}
