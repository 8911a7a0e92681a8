/*
 * Finds the Unit stream raised for an animation event id string.
 */
namespace Gardador.SBW
{
    public interface IEnemyAnimationEventObservableFinder
    {
        System.IObservable<UniRx.Unit> FindAnimationEventObservable(string eventId);
    }
}
