/*
 * Empty base type for per-gimmick saved state, looked up by object ID in AreaCondition.
 */
namespace Gardador.SBW
{
    public class GimmickCondition
    {
    }
}
