/*
 * Tracks which input devices are assigned to player slots. IPlayerInputAssign reports one slot's
 * assignment flag and PlayerInput. The assigner returns slots by index, counts assignments, lists
 * unregistered devices and controller types, registers or clears devices, and signals changes
 * through OnUpdated.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine.InputSystem;

namespace Gardador.SBW
{
    public interface IPlayerInputAssign
    {
        bool IsAssigned { get; }
        
        PlayerInput Input { get; }
    }
    
    public interface IPlayerInputAssigner
    {
        /// <summary>最初に入力された操作の取得</summary>
        IPlayerInputAssign GetFirstAssignedInput();

        IPlayerInputAssign GetInputAssign(int index);
        int GetAssingedCount();
        
        IObservable<Unit> OnUpdated { get; }

        /// <summary>接続済み一覧取得</summary>
        List<InputDevice> GetUnregisteredDevices();

        /// <summary>
        /// Slot defaults to -1 and sendEvent to true; the bool result reports whether registration
        /// succeeded.
        /// </summary>
        bool TryRegisterDevice(InputDevice device, int slot = -1, bool sendEvent = true);

        /// <summary>割り当てリセット</summary>
        void UnregisterAllDevices();

        List<InputGuideFormatter.ControllerType> GetUnregisteredControllerTypes();
    }
}
