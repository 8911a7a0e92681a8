/*
 * Something an area loads ahead of time, reporting when its load is done.
 */
namespace Gardador.SBW
{
    public interface IAreaObjectPreloader
    {
        bool IsLoadComplete();
    }
}
