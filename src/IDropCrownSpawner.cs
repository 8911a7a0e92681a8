/*
 * Spawns a DropCrown for the given player and returns it.
 */
namespace Gardador.SBW
{
    public interface IDropCrownSpawner
    {
        DropCrown Spawn(IPlayer player);
    }
}
