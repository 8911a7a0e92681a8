// Working replacement for the Input System's PlayerInput and InputUser: per-player action copies restricted to the paired devices, map and control-scheme switching.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.InputSystem.UI;
using UnityEngine.InputSystem.Users;
using UnityEngine.InputSystem.Utilities;

namespace UnityEngine.InputSystem
{
    public class PlayerInput : MonoBehaviour
    {
        static readonly List<PlayerInput> players = new List<PlayerInput>();
        static InitParameters pendingInit;

        [SerializeField] InputActionAsset m_Actions;
        [SerializeField] string m_DefaultActionMap;
        [SerializeField] bool m_NeverAutoSwitchControlSchemes;
        [SerializeField] InputSystemUIInputModule m_UIInputModule;
        InitParameters init;
        int index = -1;
        InputUser inputUser;
        InputActionMap currentMap;
        string currentScheme;
        bool inputActive;
        bool registered;

        public event Action<PlayerInput> onControlsChanged;

        public static ReadOnlyArray<PlayerInput> all => players.ToArray();

        public InputActionAsset actions
        {
            get
            {
                return m_Actions;
            }
            set
            {
                if (m_Actions == value)
                {
                    return;
                }
                bool active = registered;
                if (active)
                {
                    DeactivateInput();
                    ReleaseActions();
                }
                m_Actions = value;
                currentMap = null;
                if (active)
                {
                    TakeActions(false);
                    ActivateInput();
                }
            }
        }

        public int playerIndex => index;

        public InputUser user => inputUser;

        public ReadOnlyArray<InputDevice> devices => inputUser.valid ? inputUser.pairedDevices : new ReadOnlyArray<InputDevice>(Array.Empty<InputDevice>());

        public string currentControlScheme => currentScheme;

        public string defaultActionMap
        {
            get
            {
                return m_DefaultActionMap;
            }
            set
            {
                m_DefaultActionMap = value;
            }
        }

        /// <summary>
        /// This value is only stored: this stub never switches control scheme by itself, whereas
        /// Unity's PlayerInput can switch scheme when a single player uses an unpaired device,
        /// unless this is set.
        /// </summary>
        public bool neverAutoSwitchControlSchemes
        {
            get
            {
                return m_NeverAutoSwitchControlSchemes;
            }
            set
            {
                m_NeverAutoSwitchControlSchemes = value;
            }
        }

        public InputSystemUIInputModule uiInputModule
        {
            get
            {
                return m_UIInputModule;
            }
            set
            {
                m_UIInputModule = value;
                if (value != null && m_Actions != null)
                {
                    value.actionsAsset = m_Actions;
                }
            }
        }

        public InputActionMap currentActionMap
        {
            get
            {
                return currentMap;
            }
            set
            {
                InputActionMap previous = currentMap;
                currentMap = value;
                if (inputActive)
                {
                    previous?.Disable();
                    currentMap?.Enable();
                }
            }
        }

        public static PlayerInput GetPlayerByIndex(int playerIndex)
        {
            return players.FirstOrDefault(player => player.index == playerIndex);
        }

        public static PlayerInput Instantiate(GameObject prefab, int playerIndex = -1, string controlScheme = null, int splitScreenIndex = -1, InputDevice pairWithDevice = null)
        {
            return Instantiate(prefab, playerIndex, controlScheme, splitScreenIndex, pairWithDevice == null ? Array.Empty<InputDevice>() : new[] { pairWithDevice });
        }

        public static PlayerInput Instantiate(GameObject prefab, int playerIndex = -1, string controlScheme = null, int splitScreenIndex = -1, params InputDevice[] pairWithDevices)
        {
            if (prefab == null)
            {
                throw new ArgumentNullException(nameof(prefab));
            }
            InitParameters parameters = new InitParameters { playerIndex = playerIndex, controlScheme = controlScheme, devices = pairWithDevices ?? Array.Empty<InputDevice>(), ownActions = true };
            pendingInit = parameters;
            GameObject instance;
            try
            {
                instance = Object.Instantiate(prefab);
            }
            finally
            {
                pendingInit = null;
            }
            PlayerInput player = instance.GetComponentInChildren<PlayerInput>(true);
            if (player == null)
            {
                Destroy(instance);
                throw new ArgumentException("The GameObject does not have a PlayerInput component", nameof(prefab));
            }
            if (!player.registered)
            {
                player.init = parameters;
            }
            return player;
        }

        void OnEnable()
        {
            InitParameters parameters = pendingInit ?? init ?? new InitParameters { playerIndex = -1, devices = Array.Empty<InputDevice>() };
            init = null;
            index = parameters.playerIndex >= 0 && players.All(player => player.index != parameters.playerIndex) ? parameters.playerIndex : NextFreeIndex();
            registered = true;
            players.Add(this);
            players.Sort((left, right) => left.index.CompareTo(right.index));
            TakeActions(parameters.ownActions);
            if (currentMap != null && currentMap.asset != m_Actions)
            {
                currentMap = m_Actions?.FindActionMap(currentMap.name);
            }
            inputUser = InputUser.CreateUser(this);
            // Only the devices passed to Instantiate are paired, and a scheme is applied only when
            // one is named; Unity's PlayerInput also pairs suitable available devices and picks a
            // matching control scheme when none is given.
            foreach (InputDevice device in parameters.devices)
            {
                InputUser.PerformPairingWithDevice(device, inputUser);
            }
            string scheme = parameters.controlScheme;
            if (!string.IsNullOrEmpty(scheme) && m_Actions != null && m_Actions.FindControlScheme(scheme) != null)
            {
                ApplyScheme(m_Actions.FindControlScheme(scheme).Value);
            }
            SyncDevices();
            ActivateInput();
        }

        void OnDisable()
        {
            DeactivateInput();
            players.Remove(this);
            registered = false;
            inputUser.UnpairDevicesAndRemoveUser();
            inputUser = default;
            ReleaseActions();
            if (m_UIInputModule != null && m_Actions != null && m_UIInputModule.actionsAsset == m_Actions)
            {
                m_UIInputModule.actionsAsset = null;
            }
        }

        static int NextFreeIndex()
        {
            int candidate = 0;
            while (players.Any(player => player.index == candidate))
            {
                candidate++;
            }
            return candidate;
        }

        void TakeActions(bool own)
        {
            if (m_Actions == null)
            {
                return;
            }
            // Each player works on its own copy of the asset when it was instantiated or shares the asset with another player.
            if (own || players.Any(player => player != this && player.m_Actions == m_Actions) || (m_Actions.ownerPlayer != null && m_Actions.ownerPlayer != this))
            {
                m_Actions = m_Actions.Copy();
            }
            m_Actions.ownerPlayer = this;
            if (m_UIInputModule != null)
            {
                m_UIInputModule.actionsAsset = m_Actions;
            }
        }

        void ReleaseActions()
        {
            if (m_Actions != null && m_Actions.ownerPlayer == this)
            {
                m_Actions.ownerPlayer = null;
                m_Actions.devices = new ReadOnlyArray<InputDevice>(Array.Empty<InputDevice>());
            }
        }

        public void ActivateInput()
        {
            if (m_Actions == null)
            {
                return;
            }
            inputActive = true;
            if (currentMap == null)
            {
                currentMap = (string.IsNullOrEmpty(m_DefaultActionMap) ? null : m_Actions.FindActionMap(m_DefaultActionMap)) ?? m_Actions.actionMaps.FirstOrDefault();
            }
            currentMap?.Enable();
        }

        public void DeactivateInput()
        {
            currentMap?.Disable();
            inputActive = false;
        }

        public void SwitchCurrentActionMap(string mapNameOrId)
        {
            if (m_Actions == null)
            {
                Debug.LogError("Cannot switch to action map '" + mapNameOrId + "': PlayerInput '" + name + "' has no actions");
                return;
            }
            InputActionMap map = m_Actions.FindActionMap(mapNameOrId);
            if (map == null)
            {
                Debug.LogError("Cannot find action map '" + mapNameOrId + "' in actions '" + m_Actions.name + "'");
                return;
            }
            currentActionMap = map;
        }

        public bool SwitchCurrentControlScheme(string controlScheme, params InputDevice[] devices)
        {
            InputControlScheme? scheme = m_Actions?.FindControlScheme(controlScheme);
            if (scheme == null)
            {
                throw new ArgumentException("Cannot find control scheme '" + controlScheme + "' in actions '" + m_Actions?.name + "'", nameof(controlScheme));
            }
            if (devices != null && devices.Length > 0)
            {
                inputUser.UnpairDevices();
                foreach (InputDevice device in devices)
                {
                    InputUser.PerformPairingWithDevice(device, inputUser);
                }
            }
            ApplyScheme(scheme.Value);
            RaiseControlsChanged();
            return true;
        }

        void ApplyScheme(InputControlScheme scheme)
        {
            currentScheme = scheme.name;
            m_Actions.bindingMask = InputBinding.MaskByGroup(scheme.bindingGroup);
        }

        public TDevice GetDevice<TDevice>() where TDevice : InputDevice
        {
            return devices.OfType<TDevice>().FirstOrDefault();
        }

        internal void SyncDevices()
        {
            if (m_Actions != null && m_Actions.ownerPlayer == this)
            {
                m_Actions.devices = devices;
            }
        }

        /// <summary>
        /// Any pairing change, including a device being lost or regained, raises onControlsChanged
        /// here; Unity reports lost and regained devices through separate device lost and device
        /// regained notifications.
        /// </summary>
        internal void OnPairingChanged()
        {
            SyncDevices();
            RaiseControlsChanged();
        }

        void RaiseControlsChanged()
        {
            Action<PlayerInput> handlers = onControlsChanged;
            if (handlers == null)
            {
                return;
            }
            foreach (Action<PlayerInput> handler in handlers.GetInvocationList())
            {
                InputSystem.Guard(() => handler(this));
            }
        }

        internal static void ClearAll()
        {
            foreach (PlayerInput player in players)
            {
                player.registered = false;
            }
            players.Clear();
            pendingInit = null;
        }

        sealed class InitParameters
        {
            internal int playerIndex;
            internal string controlScheme;
            internal InputDevice[] devices;
            internal bool ownActions;
        }
    }
}

namespace UnityEngine.InputSystem.Users
{
    public enum InputUserPairingOptions
    {
        None = 0,
        ForcePlatformUserAccountSelection = 1,
        ForceNoPlatformUserAccountSelection = 2,
        UnpairCurrentDevicesFromUser = 8
    }

    public struct InputUser : IEquatable<InputUser>
    {
        public const uint InvalidId = 0;
        static readonly List<Record> users = new List<Record>();
        static uint nextId;
        readonly Record record;

        InputUser(Record record)
        {
            this.record = record;
        }

        public bool valid => record != null && users.Contains(record);

        public uint id => record?.id ?? InvalidId;

        public int index => users.IndexOf(record);

        public ReadOnlyArray<InputDevice> pairedDevices => record == null ? new ReadOnlyArray<InputDevice>(Array.Empty<InputDevice>()) : record.devices.ToArray();

        public ReadOnlyArray<InputDevice> lostDevices => record == null ? new ReadOnlyArray<InputDevice>(Array.Empty<InputDevice>()) : record.lost.ToArray();

        public static ReadOnlyArray<InputUser> all => users.Select(user => new InputUser(user)).ToArray();

        internal static InputUser CreateUser(PlayerInput player)
        {
            Record record = new Record { id = ++nextId, player = player };
            users.Add(record);
            return new InputUser(record);
        }

        public static InputUser PerformPairingWithDevice(InputDevice device, InputUser user = default, InputUserPairingOptions options = InputUserPairingOptions.None)
        {
            if (device == null)
            {
                throw new ArgumentNullException(nameof(device));
            }
            if (!user.valid)
            {
                user = CreateUser(null);
            }
            // Of the options only UnpairCurrentDevicesFromUser has any effect here; the platform
            // user account options are ignored, unlike Unity, which acts on them on platforms that
            // offer account selection.
            if ((options & InputUserPairingOptions.UnpairCurrentDevicesFromUser) != 0)
            {
                user.record.devices.Clear();
            }
            if (!user.record.devices.Contains(device))
            {
                user.record.devices.Add(device);
            }
            user.record.player?.OnPairingChanged();
            return user;
        }

        public void UnpairDevice(InputDevice device)
        {
            if (record != null && (record.devices.Remove(device) | record.lost.Remove(device)))
            {
                record.player?.OnPairingChanged();
            }
        }

        public void UnpairDevices()
        {
            if (record == null)
            {
                return;
            }
            record.devices.Clear();
            record.lost.Clear();
            record.player?.OnPairingChanged();
        }

        public void UnpairDevicesAndRemoveUser()
        {
            if (record == null)
            {
                return;
            }
            record.devices.Clear();
            record.lost.Clear();
            users.Remove(record);
        }

        internal static void OnDeviceRemoved(InputDevice device)
        {
            foreach (Record user in users.ToArray())
            {
                if (user.devices.Remove(device))
                {
                    user.lost.Add(device);
                    user.player?.OnPairingChanged();
                }
            }
        }

        internal static void OnDeviceAdded(InputDevice device)
        {
            foreach (Record user in users.ToArray())
            {
                if (user.lost.Remove(device))
                {
                    user.devices.Add(device);
                    user.player?.OnPairingChanged();
                }
            }
        }

        internal static void ClearAll()
        {
            users.Clear();
        }

        public bool Equals(InputUser other)
        {
            return record == other.record;
        }

        public override bool Equals(object obj)
        {
            return obj is InputUser other && Equals(other);
        }

        public override int GetHashCode()
        {
            return (int)id;
        }

        public static bool operator ==(InputUser left, InputUser right)
        {
            return left.record == right.record;
        }

        public static bool operator !=(InputUser left, InputUser right)
        {
            return left.record != right.record;
        }

        public override string ToString()
        {
            return valid ? "User #" + index : "<Invalid>";
        }

        sealed class Record
        {
            internal uint id;
            internal PlayerInput player;
            internal readonly List<InputDevice> devices = new List<InputDevice>();
            internal readonly List<InputDevice> lost = new List<InputDevice>();
        }
    }
}
