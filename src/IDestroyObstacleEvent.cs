/*
 * Publishes destroyed obstacle ids as a stream, with a trigger interface whose Notify supplies
 * each id.
 */
using System;

namespace Gardador.SBW
{
    public interface IDestroyObstacleEvent
    {
        IObservable<FieldObstacleID> OnTriggered { get; }
    }
    
    public interface IDestroyObstacleEventTrigger : IDestroyObstacleEvent
    {
        void Notify(FieldObstacleID id);
    }
}
