using System;
using UniRx;

namespace Gardador.SBW
{
    /// <summary>
    /// フィールドアイテム取得イベント
    /// </summary>
    public class FieldItemPickUpEvent : IFieldItemPickUpEventTrigger, IFieldItemPickUpEvent
    {
        /// <summary>
        /// Notifies subscribers with the picked-up item's ID.
        /// </summary>
        private readonly Subject<ItemID> onTriggered = new();
        public IObservable<ItemID> OnTriggered => onTriggered;
        /// <summary>
        /// Forwards the item ID to every current subscriber.
        /// </summary>
        public void Notify(ItemID id)
        {
            onTriggered.OnNext(id);
        }
    }
}
