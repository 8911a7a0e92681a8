/*
 * Ties a world and stage number to its StageMap prefab.
 */
namespace Gardador.SBW
{

    public interface IStageMapData
    {
        int World { get; }
        int Stage { get; }
        StageMap StageMapPrefab { get; }
    }

}
