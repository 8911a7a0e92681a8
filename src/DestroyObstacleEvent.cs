/*
 * Forwards the ID of each destroyed field obstacle from Notify to current OnTriggered subscribers;
 * later subscribers miss earlier notifications.
 */
using System;
using UniRx;

namespace Gardador.SBW
{
    /// <summary>
    /// フィールド障害物を破壊したイベント
    /// </summary>
    public class DestroyObstacleEvent : IDestroyObstacleEventTrigger, IDestroyObstacleEvent
    {
        private readonly Subject<FieldObstacleID> onTriggered = new();
        public IObservable<FieldObstacleID> OnTriggered => onTriggered;
        public void Notify(FieldObstacleID id)
        {
            onTriggered.OnNext(id);
        }
    }
}
