/*
 * A check point type; it declares no members.
 */
namespace Gardador.SBW
{
    public interface ICheckPoint
    {
    }
}
