/*
 * Registers and removes check point spawn points, and counts the check points for a wave.
 */
namespace Gardador.SBW
{
    public interface ICheckPointWaveSpawner
    {
        int GetCheckPointCount(int wave);

        void Add(ICheckPointSpawnPoint spawnPoint);

        void Remove(ICheckPointSpawnPoint spawnPoint);
    }
}
