/*
 * Marks whether the boss enemy's preload has completed.
 */
namespace Gardador.SBW
{
    public interface IBossEnemyPreloader
    {
        void SetPreLoadComplete(bool complete);
    }
}
