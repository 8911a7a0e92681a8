/*
 * Provides the dropper prefab and the array of field item prefab data.
 */
namespace Gardador.SBW
{
    public interface IFieldItemPrefabList
    {
        FieldItemDroper DroperPrefab { get; }
        FieldItemPrefabData[] PrefabDatas { get; }
    }
}
