/*
 * Something that can be paused and later resumed.
 */
namespace Gardador.SBW
{
    public interface IPauseEffecter
    {
        void Pause();
        void Resume();
    }
}
