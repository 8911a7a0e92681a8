/*
 * Saved bumper state holding how many items it has already spawned.
 */
namespace Gardador.SBW
{
    public class BumperCondition : GimmickCondition
    {
        public int SpawnedCount { get; private set; }

        public void SetSpawnedCount(int count)
        {
            SpawnedCount = count;
        }
    }
}
