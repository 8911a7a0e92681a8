/*
 * Streams player ids whose equipment slots were updated, with a setter interface whose UpdateSlot
 * supplies them.
 */
using System;

namespace Gardador.SBW
{
    public interface IEquipmentSlotUpdateEvent
    {
        IObservable<int> OnUpdateSlot { get; }
    }

    public interface IEquipmentSlotUpdateEventSetter : IEquipmentSlotUpdateEvent
    {
        void UpdateSlot(int playerID);
    }
}
