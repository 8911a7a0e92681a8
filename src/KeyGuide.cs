/*
 * Displays a key or button prompt, either as a LocalizeString entry or as a plain TextMeshPro
 * string with a sprite tag. Three optional overrides, a controller type, a player slot and a
 * PlayerInput, decide which device the prompt is drawn for; a KeyGuideParent found in the
 * hierarchy in Awake copies its own overrides into them on registration, and Start then pushes
 * them into the LocalizeString and sets the serialized entry key. UpdateText and RefreshString
 * repeat that push, so changed overrides only show after one of them runs.
 */
using System;
using UnityEngine;
using UnityEngine.InputSystem;
using TMPro;

namespace Gardador.SBW {

    /// <summary>
    /// キーガイド
    /// </summary>
    public class KeyGuide : MonoBehaviour {
        [SerializeField]
        private string entryKey;
        [SerializeField]
        private LocalizeString localizeString;
        [SerializeField]
        private TextMeshProUGUI pureString;

        /// <summary>
        /// force key guides to a specific controller type (example: pc / ps / xbox)
        /// </summary>
        [Tooltip("If set key guides will be based on the controller type instead of based on connected devices")]
        public Optional<InputGuideFormatter.ControllerType> keyGuideControllerType;

        /// <summary>
        /// force key guides to a specific device based on the player index (example: player slot 0 is a keyboard and mouse, player slot 1 is an xbox controller)
        /// </summary>
        [Tooltip("If set key guides will be based on the controller type for the player slot")]
        public Optional<int> keyGuideForPlayerSlot;

        /// <summary>
        /// force key guides to a specific device based on the input bindings of a specific <see cref="PlayerInput"/> instance
        /// </summary>
        [NonSerialized]
        public PlayerInput keyGuidePlayerInput;

        private KeyGuideParent parent;

        /// <summary>
        /// Stores the key so a later Start sets the same entry, then applies the current overrides
        /// before setting it now.
        /// </summary>
        public void UpdateText(string entryKey) {
            this.entryKey = entryKey;

            if (localizeString != null) {
                localizeString.KeyGuideControllerType = keyGuideControllerType.AsNullable();
                localizeString.KeyGuideForPlayerSlot = keyGuideForPlayerSlot.AsNullable();
                localizeString.KeyGuidePlayerInput = keyGuidePlayerInput;

                localizeString.SetEntry(entryKey);
            }
        }

        [ContextMenu("Refresh String")]
        public void RefreshString() {
            if (localizeString != null) {
                localizeString.KeyGuideControllerType = keyGuideControllerType.AsNullable();
                localizeString.KeyGuideForPlayerSlot = keyGuideForPlayerSlot.AsNullable();
                localizeString.KeyGuidePlayerInput = keyGuidePlayerInput;

                localizeString.RefreshString();
            }
        }

        public void SetPureString(string mapName, string actionName, int bindingIndex = -1) {
            if (pureString != null) {
                // InputGuideFormatter holds these overrides in static fields shared by every
                // caller, so they are set just for this lookup and cleared to null afterwards.
                InputGuideFormatter.showAsDevice = keyGuideControllerType.AsNullable();
                InputGuideFormatter.showAsSlot = keyGuideForPlayerSlot.AsNullable();
                InputGuideFormatter.showAsPlayerInput = keyGuidePlayerInput;

                var iconName = InputGuideFormatter.GetSpriteName(mapName, actionName, bindingIndex);
                // Empty or whitespace results clear the text instead of emitting an empty sprite
                // tag.
                if (string.IsNullOrWhiteSpace(iconName)) {
                    pureString.text = "";
                }
                else if (iconName.Contains("Keyboard")) {
                    // キーボードは引用符で囲う
                    pureString.text = $"\"{iconName.Replace("Keyboard-", "")}\"";
                }
                else {
                    // Any other name is used as the TextMeshPro sprite name, so the sprite asset
                    // must contain a sprite of that name.
                    pureString.text = $"<sprite name=\"{iconName}\">";
                }

                InputGuideFormatter.showAsDevice = null;
                InputGuideFormatter.showAsSlot = null;
                InputGuideFormatter.showAsPlayerInput = null;
            }
        }

        /// <summary>
        /// This overload takes the controller type directly and ignores the override fields;
        /// non-keyboard sprites are named device name, hyphen, key name.
        /// </summary>
        public void SetPureString(InputGuideFormatter.ControllerType controllerType, UnityEngine.InputSystem.InputControl control) {
            if (pureString != null) {
                // キー名とデバイス名を取得
                var keyName = InputGuideFormatter.GetIconName(control);
                var deviceName = InputGuideFormatter.GetDeviceName(controllerType);

                if (controllerType == InputGuideFormatter.ControllerType.Keyboard) {
                    // キーボードは引用符で囲う
                    pureString.text = $"\"{keyName}\"";
                }
                else {
                    pureString.text = $"<sprite name=\"{deviceName}-{keyName}\">";
                }
            }
        }

        private void Awake() {
            // GetComponentInParent also checks this object, so a KeyGuideParent on the same
            // GameObject counts.
            parent = GetComponentInParent<KeyGuideParent>();

            if (parent != null) {
                // Hierarchy内に親いたら登録して値を貰う
                parent.Add(this);
            }
        }

        private void Start() {
            if (localizeString != null) {
                localizeString.KeyGuideControllerType = keyGuideControllerType.AsNullable();
                localizeString.KeyGuideForPlayerSlot = keyGuideForPlayerSlot.AsNullable();
                localizeString.KeyGuidePlayerInput = keyGuidePlayerInput;

                localizeString.SetEntry(entryKey);
            }
        }

        private void OnDestroy() {
            if (parent != null) {
                // Unregistering keeps the parent's refresh loop from touching a destroyed guide.
                parent.Remove(this);
            }
        }
    }
}
