/*
 * Breakable block settings; it declares no members.
 */
namespace Gardador.SBW
{
    public interface IBreakableBlockSettings
    {
    }
}
