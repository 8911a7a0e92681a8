/*
 * Finds the stage map data for a world and stage number.
 */
namespace Gardador.SBW
{

    public interface IStageMapMasterData
    {
        IStageMapData Find(int world, int stage);
    }

}
