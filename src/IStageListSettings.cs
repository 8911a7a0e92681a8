/*
 * Holds the stage structures array and answers ordering questions: last world, last stage of a
 * world, next world, and whether a world or stage is last or a boss stage.
 */
namespace Gardador.SBW
{
    public interface IStageListSettings
    {
        StageStructure[] StageStructures { get; }
        int GetLastWorld();
        int GetLastStage(int world);
        int GetNextWorld(int world);
        bool IsLastWorld(int world);
        bool IsLastStage(int world, int stage);
        bool IsBossStage(int world, int stage);
    }
}
