/*
 * Assigns gamepads to player slots automatically. The constructor creates MaxPlayerCount
 * PlayerInputs. On Initialize, and each time a gamepad is added or removed, every slot is switched
 * to the Gamepad scheme, unpaired, and paired again with connected gamepads in the order
 * InputSystem lists them. PlayerInputAssign wraps a PlayerInput and counts it as assigned when any
 * device is paired. Manual registration does nothing here: TryRegisterDevice always returns false,
 * and the unregistered lists are fixed.
 */
using JetBrains.Annotations;
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Users;
using Zenject;

namespace Gardador.SBW
{
public class PlayerInputAssign : IPlayerInputAssign
{
    public PlayerInputAssign(PlayerInput input)
    {
        this.Input = input;
    }

    public PlayerInput Input { get; private set; }

    /// <summary>
    /// Any paired device counts, unlike the gamepad-or-keyboard test in PcPlayerInputAssigner.
    /// </summary>
    public bool IsAssigned => Input.devices.Count > 0;
}

/// <summary>
/// デバイスとプレーヤーの紐付けを行うオブジェクト
/// </summary>
public class PlayerInputAssigner : IPlayerInputAssigner, IInitializable, IDisposable
{
    PlayerInputAssign[] playerInputAssigns;

    readonly Subject<Unit> onUpdated = new Subject<Unit>();
    public IObservable<Unit> OnUpdated => onUpdated;

    public IPlayerInputAssign GetInputAssign(int index)
    {
        return playerInputAssigns[index];
    }

    // ユーザーのマッピング情報を持っているPlayerInputを返す
    [CanBeNull]
    public IPlayerInputAssign GetFirstAssignedInput()
    {
        // Returns the first slot with a paired device, and slot 0 when no slot has one.
        return playerInputAssigns?.Where(x => x.IsAssigned).FirstOrDefault() ?? GetInputAssign(0);
    }

    public int GetAssingedCount()
    {
        return playerInputAssigns.Where(x => x.IsAssigned).Count();
    }


    public PlayerInputAssigner(GameObject prefab, Transform parent)
    {
        playerInputAssigns = new PlayerInputAssign[MaxPlayerCount];

        for (int i = 0; i < playerInputAssigns.Length; ++i)
        {
            var inputObj = PlayerInput.Instantiate(prefab, i, null, i);
            inputObj.transform.SetParent(parent);
            playerInputAssigns[i] = new PlayerInputAssign(inputObj);
        }

        // The single fixed entry returned by GetUnregisteredControllerTypes.
        controllerTypes.Add(InputGuideFormatter.ControllerType.Xbox);
    }

    public void Initialize()
    {
        BindGamepadToPlayer();
        InputSystem.onDeviceChange += OnDeviceChanged;
    }

    public void Dispose()
    {
        InputSystem.onDeviceChange -= OnDeviceChanged;
    }

    private void BindGamepadToPlayer()
    {
        // スイッチ、割り当て解除
        for (int i = 0; i < playerInputAssigns.Length; ++i)
        {
            var playerInput = playerInputAssigns[i].Input;
            // Every slot is reset before pairing, so a removal shifts the later pads down. For
            // example, removing the first of three pads puts the other two in slots 0 and 1.
            playerInput.SwitchCurrentControlScheme("Gamepad");
            playerInput.user.UnpairDevices();
        }

        PerformParingWithDevice();
        // OnUpdated fires after every full rebind, including the first one.
        onUpdated.OnNext(Unit.Default);
    }

    private void OnDeviceChanged(InputDevice device, InputDeviceChange change)
    {
        // Keyboards and other devices never trigger a rebind, and change kinds other than Added
        // and Removed, such as Disconnected, are ignored.
        if (device is not Gamepad)
        {
            return;
        }

        switch (change)
        {
            case InputDeviceChange.Added:
            case InputDeviceChange.Removed:
                BindGamepadToPlayer();
                break;
        }
    }

    private void PerformParingWithDevice()
    {
        var gamepadDevices = GetGamepadDevices();
        // Pads beyond the slot count stay unpaired; e.g. with five pads, slots 0 to 3 are filled
        // and the fifth is left out.
        for (int i = 0; i < gamepadDevices.Count && i < playerInputAssigns.Length; ++i)
        {
            var device = gamepadDevices[i];
            var playerInput = playerInputAssigns[i].Input;
            InputUser.PerformPairingWithDevice(device, playerInput.user);
        }
    }

    private List<InputDevice> GetGamepadDevices()
    {
        var pads = new List<InputDevice>();
        foreach (var device in InputSystem.devices)
        {
            if (device is Gamepad)
            {
                pads.Add(device);
            }
        }

        return pads;
    }

    /// <summary>
    /// Always empty: this assigner has no unregistered devices.
    /// </summary>
    List<InputDevice> emptyDeviceList = new List<InputDevice>();

    public List<InputDevice> GetUnregisteredDevices()
    {
        return emptyDeviceList;
    }

    List<InputGuideFormatter.ControllerType> controllerTypes = new List<InputGuideFormatter.ControllerType>(1);

    public List<InputGuideFormatter.ControllerType> GetUnregisteredControllerTypes()
    {
        return controllerTypes;
    }

    public bool TryRegisterDevice(InputDevice device, int slot = -1, bool sendEvent = false)
    {
        return false;
    }

    public void UnregisterAllDevices()
    {
    }

    /// <summary>
    /// Slot count used by both assigners.
    /// </summary>
    public static readonly int MaxPlayerCount = 4;
}
}
