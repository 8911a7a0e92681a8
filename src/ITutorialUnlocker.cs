/*
 * Unlocks tutorials either by world and stage or by item ID.
 */
namespace Gardador.SBW
{
    public interface ITutorialUnlocker
    {
        void Unlock(int world, int stage);
        void Unlock(ItemID item);
    }
}
