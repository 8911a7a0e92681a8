/*
 * Lets the demo movie model stop a movie and query whether it is playing.
 */
namespace Gardador.SBW
{
    public interface IDemoMovie
    {
        void Stop();
        bool IsPlaying();
    }
}
