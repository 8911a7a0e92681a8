/*
 * Streams picked-up item ids, with a trigger interface whose Notify supplies each id.
 */
using System;

namespace Gardador.SBW
{
    public interface IFieldItemPickUpEvent
    {
        IObservable<ItemID> OnTriggered { get; }
    }

    public interface IFieldItemPickUpEventTrigger : IFieldItemPickUpEvent
    {
        void Notify(ItemID id);
    }
}
