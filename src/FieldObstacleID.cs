/*
 * Field obstacle ids; BreakableBlock is the only one, with value 0.
 */
namespace Gardador.SBW
{
    public enum FieldObstacleID
    {
        BreakableBlock,
    }
}
