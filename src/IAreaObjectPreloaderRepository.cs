/*
 * Tracks the registered preloaders and tells whether all of them have finished loading.
 */
namespace Gardador.SBW
{
    public interface IAreaObjectPreloaderRepository
    {
        void Add(IAreaObjectPreloader preloader);

        void Remove(IAreaObjectPreloader preloader);

        bool IsAllPreLoadComplete();
    }
}
