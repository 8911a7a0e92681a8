/*
 * Returns default or costume player models for a given index.
 */
namespace Gardador.SBW
{
    public interface IPlayerModelPrefabRepository
    {
        PlayerModel GetDefaultModel(int index);
        PlayerModel GetCostumeModel(EquipmentCostumeItemData costumeData, int index);
    }
}
