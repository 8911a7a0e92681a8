/*
 * Sets an enemy's stage location from an EnemyStageObjectReference.
 */
namespace Gardador.SBW
{
    public interface IEnemyBasePositionSetter
    {
        void SetStageLocation(EnemyStageObjectReference stageObjectReference);
    }
}
