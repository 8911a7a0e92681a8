/*
 * Returns the StageCondition for a world and stage number pair.
 */
namespace Gardador.SBW
{

    public interface IStageConditionRepository
    {
        StageCondition GetCondition(int world, int stage);
    }

}
