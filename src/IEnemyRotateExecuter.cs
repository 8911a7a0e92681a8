/*
 * Starts a rotation driven by an IEnemyRotator and stops it.
 */
namespace Gardador.SBW
{
    public interface IEnemyRotateExecuter
    {
        void StartRotate(IEnemyRotator rotator);
        void StopRotate();
    }
}
