/*
 * Assigns PC input devices to a fixed number of player slots, each a PlayerInput created from a
 * prefab. Initialize unpairs every slot, lists all gamepads and the current keyboard as
 * unregistered, and starts listening for device changes. TryRegisterDevice moves a device from the
 * unregistered list into a slot, with a control scheme chosen by controller type. When a
 * registered device is removed, its slot is unpaired and the pair is remembered; if the same
 * device is added again, it goes back to that slot. A static instance, set in Initialize, serves
 * slot lookups, and OnUpdated fires after registrations and slot losses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.LowLevel;
using UnityEngine.InputSystem.Users;
using Zenject;
using SteamFriends = Steamworks.SteamFriends;

namespace Gardador.SBW
{
    public class PcPlayerInputAssigner : IPlayerInputAssigner, IInitializable, IDisposable
    {
        PlayerInputAssign[] slots;
        /// <summary>
        /// Cleared by Dispose only if it still points to this object, so disposing an older
        /// assigner leaves a newer one's registration in place.
        /// </summary>
        static PcPlayerInputAssigner instance;
        
        Subject<Unit> onUpdated = new Subject<Unit>();
        public IObservable<Unit> OnUpdated => onUpdated;
        
        /// <summary>
        /// slotのPlayerInputを返します。
        /// </summary>
        /// <param name="slot"></param>
        /// <returns></returns>
        public static PlayerInput TryGetDeviceForSlot(int slot)
        {
            // Returns null when no assigner is initialized or the slot is outside 0 to
            // slots.Length - 1, e.g. slot 4 when there are four slots.
            if (instance != null && 0 <= slot && slot < instance.slots.Length)
            {
                return instance.slots[slot].Input;
            }

            return null;
        }

        // ユーザーのマッピング情報を持っているPlayerInputを返す
        public IPlayerInputAssign GetFirstAssignedInput()
        {
            // Always returns slot 0, whether or not a device is paired to it.
            return slots[0];
        }

        public IPlayerInputAssign GetInputAssign(int index)
        {
            // There is no bounds check here, so an index outside the array throws.
            return slots[index];
        }

        /// <summary>
        /// Devices that are connected but not in a slot. TryRegisterDevice removes a device from
        /// this list, and removal from the system drops it.
        /// </summary>
        List<InputDevice> unregisteredDevices = new List<InputDevice>();
        /// <summary>
        /// Device and slot pairs, searched on removal to find which slot to unpair.
        /// </summary>
        List<(InputDevice device, int slot)> registeredDevices = new List<(InputDevice device, int slot)>();
        /// <summary>
        /// Removed devices with their former slot, kept so that a re-added device can rejoin the
        /// same slot.
        /// </summary>
        List<(InputDevice device, int slot)> disconnectedDevices = new List<(InputDevice, int)>();
        /// <summary>
        /// Distinct controller types among the unregistered devices, rebuilt by
        /// RefreshUnregisteredControllerTypes.
        /// </summary>
        List<InputGuideFormatter.ControllerType> unregisteredControllerTypes = new List<InputGuideFormatter.ControllerType>();

        public PcPlayerInputAssigner(GameObject prefab, Transform parent)
        {
            slots = new PlayerInputAssign[PlayerInputAssigner.MaxPlayerCount];
            for (int i = 0; i < slots.Length; ++i)
            {
                // Player index and split-screen index both equal the slot number.
                var inputObj = PlayerInput.Instantiate(prefab, i, null, i);
                inputObj.transform.SetParent(parent);
                // Control schemes change only through TryRegisterDevice, not automatically when
                // other devices are used.
                inputObj.neverAutoSwitchControlSchemes = true;

                slots[i] = new PlayerInputAssign(inputObj);
            }
        }

        public int GetAssingedCount()
        {
            int cnt = 0;

            for (int i = 0; i < slots.Length; ++i)
            {
                // A slot counts as assigned only when a gamepad or keyboard is paired to it; a
                // mouse alone does not count.
                cnt += IsAssigned(slots[i].Input) ? 1 : 0;
            }

            return cnt;
        }

        public List<InputDevice> GetUnregisteredDevices()
        {
            return unregisteredDevices;
        }

        bool IsAssigned(PlayerInput input)
        {
            var devices = input.devices;

            bool isAssined = false;

            foreach (var device in devices)
            {
                isAssined |= device is Gamepad;
                isAssined |= device is Keyboard;
            }

            return isAssined;
        }

        /// <param name="slot">まだ割り当てられていないスロット番号を指定。-1で指定するとAPIが勝手にスロットの割り当てを行います</param>
        public bool TryRegisterDevice(InputDevice device, int slot = -1, bool sendEvent = true)
        {
            // 自動でスロットを選択
            if (slot < 0)
            {
                // With a negative slot, the first slot without a gamepad or keyboard is picked. If
                // every slot is taken, slot stays negative and the range check below returns
                // false.
                for (int i = 0; i < slots.Length; ++i)
                {
                    var assign = slots[i];
                    if (!IsAssigned(assign.Input))
                    {
                        slot = i;
                        break;
                    }
                }
            }

            // 指定されたスロットに登録できるかチェック
            if (0 <= slot && slot < slots.Length)
            {
                var assign = slots[slot];
                // Registering into an occupied slot fails before any list changes; e.g. slot 1
                // already holding a gamepad returns false.
                if (IsAssigned(assign.Input))
                {
                    return false;
                }
            }
            else
            {
                return false;
            }

            var controller = InputGuideFormatter.GetControllerType(device);


            // The one-element array is reused so that each registration does not allocate a new
            // device array.
            switchControlSchemeParam[0] = device;

            var input = slots[slot].Input;
            
            string controlScheme;
            // Keyboards get the keyboard-and-mouse scheme, DualSense pads their own scheme, and
            // every other type the generic Gamepad scheme. These names must match schemes in the
            // player's action asset.
            switch (controller)
            {
                case InputGuideFormatter.ControllerType.Keyboard:
                    controlScheme = "Keyboard&Mouse";
                    break;
                case InputGuideFormatter.ControllerType.DualSense:
                    controlScheme = "DualSenseGamepadPC";
                    break;
                default:
                    controlScheme = "Gamepad";
                    break;
            }

            input.SwitchCurrentControlScheme(controlScheme, switchControlSchemeParam);

            // Remove does nothing if the device was not listed, so registration still proceeds.
            unregisteredDevices.Remove(device);
            registeredDevices.Add((device, slot));

            RefreshUnregisteredControllerTypes();

            // KeyRebindStorage.Load runs on the slot's PlayerInput after the scheme switch.
            KeyRebindStorage.Load(slots[slot].Input);

            // Passing false skips the OnUpdated notification for this registration.
            if (sendEvent)
            {
                onUpdated.OnNext(Unit.Default);
            }

            return true;
        }

        public void UnregisterAllDevices()
        {
            for (int i = 0; i < slots.Length; ++i)
            {
                // Unpairing every slot's user empties all slots before the lists are rebuilt from
                // the devices connected now.
                slots[i].Input.user.UnpairDevices();
            }

            registeredDevices.Clear();
            unregisteredDevices.Clear();

            foreach (var gamepad in Gamepad.all)
            {
                unregisteredDevices.Add(gamepad);
            }

            // Only the current keyboard is listed, not every connected keyboard.
            if (Keyboard.current != null)
                unregisteredDevices.Add(Keyboard.current);

            RefreshUnregisteredControllerTypes();
        }

        /// <summary>
        /// キーボードを表示するかどうかを調べて返す
        /// </summary>
        public bool ShowKeyboard
        {
            get
            {
                // Steam Deck であるかどうかを判定
                if (SteamManager.Initialized && SteamManager.IsRunningOnSteamDeck) return false;
                
                return Keyboard.current != null;
            }
        }

        /// <summary>
        /// 未登録デバイスの情報を更新する
        /// </summary>
        void RefreshUnregisteredControllerTypes()
        {
            // Read once before the loop, so every device is judged against the same value.
            var showKeyboard = ShowKeyboard;
            
            unregisteredControllerTypes.Clear();
            foreach (var device in unregisteredDevices)
            {
                var controllerType = InputGuideFormatter.GetControllerType(device);

                // When the keyboard is hidden, keyboards stay in unregisteredDevices but are left
                // out of the type list.
                if (showKeyboard == false &&
                    controllerType == InputGuideFormatter.ControllerType.Keyboard)
                    continue;

                // Types are deduplicated: two unregistered pads of the same type give one entry.
                if (!unregisteredControllerTypes.Contains(controllerType))
                {
                    unregisteredControllerTypes.Add(controllerType);
                }
            }
        }

        public List<InputGuideFormatter.ControllerType> GetUnregisteredControllerTypes()
        {
            return unregisteredControllerTypes;
        }

        public void Initialize()
        {
            UnregisterAllDevices();
            RefreshUnregisteredControllerTypes();

            // Set only after the device lists have been filled from the current devices.
            instance = this;

            // Dispose removes this handler again.
            InputSystem.onDeviceChange += OnDeviceChanged;
        }

        public void Dispose()
        {
            if (instance == this)
            {
                instance = null;
            }

            InputSystem.onDeviceChange -= OnDeviceChanged;
        }

        void OnDeviceChanged(InputDevice device, InputDeviceChange change)
        {
            // Mice and other device kinds are ignored.
            if (!(device is Keyboard) && !(device is Gamepad))
            {
                return;
            }

            switch (change)
            {
                case InputDeviceChange.Added:

                    bool rejoined = false;
                    // A re-added device found here is registered back into its former slot with an
                    // event. Its entry is removed whether or not that registration succeeds.
                    for (int i = 0; i < disconnectedDevices.Count; ++i)
                    {
                        var disconnectedOneDevice = disconnectedDevices[i];
                        if (disconnectedOneDevice.device == device)
                        {
                            rejoined = TryRegisterDevice(disconnectedOneDevice.device, disconnectedOneDevice.slot, true);
                            disconnectedDevices.RemoveAt(i);
                            break;
                        }
                    }

                    // A device that is new, or whose rejoin failed because the slot was filled in
                    // the meantime, joins the unregistered list.
                    if (!rejoined) unregisteredDevices.Add(device);
                    RefreshUnregisteredControllerTypes();
                    break;
                case InputDeviceChange.Removed:

                    // OnUpdated fires only if the removed device is found in a slot below.
                    unregisteredDevices.Remove(device);
                    RefreshUnregisteredControllerTypes();

                    for (int i = 0; i < registeredDevices.Count; ++i)
                    {
                        var oneDevice = registeredDevices[i];
                        if (oneDevice.device == device)
                        {
                            // The slot loses its pairing, and the device is remembered with its
                            // slot number so it can rejoin later.
                            slots[oneDevice.slot].Input.user.UnpairDevices();

                            registeredDevices.RemoveAt(i);
                            disconnectedDevices.Add((device, oneDevice.slot));

                            onUpdated.OnNext(Unit.Default);
                            return;
                        }
                    }

                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Scratch buffer for SwitchCurrentControlScheme, overwritten on each registration.
        /// </summary>
        InputDevice[] switchControlSchemeParam = new InputDevice[1];
    }
}
