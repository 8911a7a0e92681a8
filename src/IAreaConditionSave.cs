/*
 * Writes an area's state into an AreaCondition, or reads it back.
 */
namespace Gardador.SBW
{
    public interface IAreaConditionSave
    {
        void Save(AreaCondition areaCondition);

        void Load(AreaCondition areaCondition);
    }
}
