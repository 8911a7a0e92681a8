/*
 * A navigation area type; it declares no members.
 */
namespace Gardador.SBW
{
    public interface INavigationArea
    {
    }
}
