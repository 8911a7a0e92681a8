/*
 * Unlocks a stage's rewards and, through a Try pattern, finds its demo movie item.
 */
namespace Gardador.SBW
{

    public interface IStageRewardItemUnlocker
    {
        bool TryGetDemoMovieItem(int world, int stage, out ItemID itemID);
        void Unlock(int world, int stage);
    }

}
