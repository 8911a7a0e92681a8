/*
 * Read side of the sound collection: its sound items, the one playing, and the page container key.
 */
namespace Gardador.SBW
{

    public interface ISoundCollectionModel
    {
        string MainPageContainerKey { get; }
        SoundItemData PlayingSoundItemData { get; }
        SoundItemData[] SoundItems { get; }
    }

}
