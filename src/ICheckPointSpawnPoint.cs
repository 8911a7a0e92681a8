/*
 * A spawn point tied to one wave number, spawning when Spawn is called.
 */
namespace Gardador.SBW
{
    public interface ICheckPointSpawnPoint
    {
        int Wave { get; }

        void Spawn();
    }
}
