/*
 * Saved state record holding whether an item spawn point has already spawned.
 */
namespace Gardador.SBW
{
    public class ItemSpawnPointCondition : GimmickCondition
    {
        public bool IsSpawned { get; private set; }
        
        public void SetIsSpawned(bool isSpawned)
        {
            IsSpawned = isSpawned;
        }
    }
}
