/*
 * Provides the array of equipment accessory prefab data.
 */
namespace Gardador.SBW
{
    public interface IEquipmentAccessoryPrefabList
    {
        EquipmentAccessoryPrefabData[] PrefabDatas { get; }
    }
}
