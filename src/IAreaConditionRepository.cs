/*
 * Looks up an area's condition by area number, and tells whether one exists.
 */
namespace Gardador.SBW
{
    public interface IAreaConditionRepository
    {
        AreaCondition GetCondition(int area);

        bool HasCondition(int area);
    }
}
