/*
 * Relays slot updates: UpdateSlot pushes the player ID to every current subscriber of
 * OnUpdateSlot.
 */
using System;
using UniRx;

namespace Gardador.SBW
{
    public class EquipmentSlotUpdateEvent : IEquipmentSlotUpdateEventSetter
    {
        readonly Subject<int> onUpdateSlot = new Subject<int>();

        public IObservable<int> OnUpdateSlot => onUpdateSlot;

        public void UpdateSlot(int playerID)
        {
            onUpdateSlot.OnNext(playerID);
        }
    }
}
