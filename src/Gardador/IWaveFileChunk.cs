/*
 * A chunk of a WAV file: its four-character id and payload byte count.
 */
namespace Gardador
{
    public interface IWaveFileChunk
    {
        string Id { get; }

        int PayloadSize { get; }
    }
}
