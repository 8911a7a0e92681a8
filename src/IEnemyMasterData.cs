/*
 * Looks up the name entry key for an EnemyID.
 */
namespace Gardador.SBW
{
    public interface IEnemyMasterData
    {
        string GetNameEntryKey(EnemyID enemyID);
    }
}
