/*
 * Adds Initialize and OnDestroy, playback of the default or a selected sound, and a check by item
 * ID.
 */
namespace Gardador.SBW
{

    public interface ISoundCollectionModelSetter : ISoundCollectionModel
    {
        void Initialize();
        void PlayDefaultSound();
        void PlaySelectedSound(SoundItemData data);
        void OnDestroy();
        bool IsPlaySelectedSound(ItemID itemId);
    }

}
