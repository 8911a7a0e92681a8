/*
 * Sets the boss camera target from an enemy, or resets it.
 */
namespace Gardador.SBW
{
    public interface IBossEnemyCameraTargetSetter
    {
        void SetCameraTarget(EnemyBehaviour enemy);

        void ResetCameraTarget();
    }
}
