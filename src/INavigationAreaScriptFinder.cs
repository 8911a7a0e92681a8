/*
 * Finds, for a locomotor agent, its reserved target navigation area and the area it is currently
 * attached to.
 */
namespace Gardador.SBW
{
    public interface INavigationAreaScriptFinder
    {
        INavigationArea FindReservationNavigationAreaTarget(ILocomotorAgent agent);
        INavigationArea FindCurrentAttachedNavigationArea(ILocomotorAgent agent);
    }
}
