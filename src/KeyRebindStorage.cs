/*
 * Saves and restores Input System binding overrides as JSON files, one file per player and per
 * device type. Save collects every overridden binding into a BindingCollection and writes it to
 * disk. Load reads the player's file; if that is missing it uses player 0's file for the same
 * device type, and if that is missing too it uses built-in defaults. It then clears every override
 * and applies each entry whose map, action and default binding path still exist. RestoreDefault
 * deletes the player's file and reloads, and FetchControlFromBinding resolves controls from the
 * same data without needing a PlayerInput. Load, Save and RestoreDefault need at least one device
 * and key the file on the first device only.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.Pool;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.DualShock;

namespace Gardador.SBW
{
    public static class KeyRebindStorage
    {
        /// <summary>
        /// Builds the fallback used when no file exists. Only a DualShock gamepad gets entries,
        /// which move the select binding to the touchpad button in two maps. Any other device gets
        /// an empty list, so loading it leaves no overrides at all.
        /// </summary>
        private static BindingCollection CreateDefaultJson(UnityEngine.InputSystem.InputDevice device)
        {
            var bindingCollection = new BindingCollection() { overrides = new List<BindingOverride>() };

            switch (device)
            {
                case DualShockGamepad dualShockGamepad:
                    bindingCollection.overrides.Add(new BindingOverride() { map = "Gaming", action = "StageMap", bindingPath = "<Gamepad>/select", overridePath = "<DualShockGamepad>/touchpadButton" });
                    bindingCollection.overrides.Add(new BindingOverride() { map = "StageSelectMap", action = "WorldMap", bindingPath = "<Gamepad>/select", overridePath = "<DualShockGamepad>/touchpadButton" });
                    break;
            }

            return bindingCollection;
        }

        public static void RestoreDefault(PlayerInput playerInput)
        {
            // The file path depends on devices[0], so a player with no devices cannot be mapped to
            // a file.
            if (playerInput.devices.Count == 0) { throw new InvalidOperationException("playerInput.devices.Count == 0"); }

            ClearOverrides(playerInput);
            var (filePath, _) = ConstructPath(playerInput.playerIndex, playerInput.devices[0]);
            // Removing the file makes the following Load fall back to player 0's file (for
            // playerIndex > 0) or to the device's built-in defaults, instead of reloading the
            // overrides just cleared.
            if (File.Exists(filePath)) { File.Delete(filePath); }
            Load(playerInput);
        }

        public static void Load(PlayerInput playerInput)
        {
            if (playerInput.devices.Count == 0) { throw new InvalidOperationException("playerInput.devices.Count == 0"); }

            // A missing or unreadable device entry is not skipped here: the fallback chain always
            // yields a collection, possibly with an empty list.
            var bindingCollection = LoadBindingCollectionOrDefault(playerInput.playerIndex, playerInput.devices[0], true);
            // Clearing after reading means overrides applied earlier but absent from the loaded
            // data do not survive the load.
            ClearOverrides(playerInput);
            for (var i = 0; i < bindingCollection.overrides.Count; i++)
            {
                var data = bindingCollection.overrides[i];
                var actionMap = playerInput.actions.FindActionMap(data.map, false);
                if (actionMap is null) { continue; }
                var action = actionMap.FindAction(data.action, false);
                if (action is null) { continue; }
                // Entries are matched by the binding's default path, the same value Save stores as
                // bindingPath, and with no group filter. When several bindings of an action share
                // that path, only the first one receives the override.
                var bindingIndex = action.GetBindingIndex(null, data.bindingPath);
                if (bindingIndex < 0) { continue; }
                if (bindingIndex < action.bindings.Count)
                {
                    var bind = action.bindings[bindingIndex];
                    bind.overridePath = data.overridePath;
                    bind.overrideInteractions = data.overrideInteractions;
                    bind.overrideProcessors = data.overrideProcessors;
                    // InputBinding is a struct, so editing the local copy changes nothing until it
                    // is written back through ChangeBinding.
                    action.ChangeBinding(bindingIndex).To(bind);
                }
            }
        }

        /// <summary>
        /// Appends to foundControls without clearing it, one control at most per default path. A
        /// saved override that resolves on the device wins, otherwise the default path is used, and
        /// a path that resolves to neither is skipped. Example: a DualShock with no file and
        /// "&lt;Gamepad&gt;/select" gets the built-in override, so the touchpad button control is
        /// added.
        /// </summary>
        public static void FetchControlFromBinding(int playerIndex, UnityEngine.InputSystem.InputDevice device, string mapName, string actionName, Span<string> defaultBindingPaths, List<InputControl> foundControls)
        {
            var bindingCollection = LoadBindingCollectionOrDefault(playerIndex, device, true);
            // The pooled list goes back to the pool when this scope ends, so it must not be kept
            // after the method returns.
            using var pooledList = ListPool<(string path, string overridePath)>.Get(out var bindingPaths);
            foreach (var defaultPath in defaultBindingPaths)
            {
                bindingPaths.Add((defaultPath, null));
            }

            // When several entries target the same path, the last one in the file wins because
            // each match overwrites the pair.
            foreach (var data in bindingCollection.overrides)
            {
                if (data.map != mapName) { continue; }
                if (data.action != actionName) { continue; }
                for (var i = 0; i < bindingPaths.Count; i++)
                {
                    var (path, _) = bindingPaths[i];
                    if (data.bindingPath != path) { continue; }
                    bindingPaths[i] = (path, data.overridePath);
                }
            }

            for (var i = 0; i < bindingPaths.Count; i++)
            {
                var (path, overridePath) = bindingPaths[i];
                var defaultControl = InputControlPath.TryFindControl(device, path);
                // A null or empty override path counts as no override, so the default control is
                // used.
                var overrideControl = string.IsNullOrEmpty(overridePath) ? null : InputControlPath.TryFindControl(device, overridePath);
                if (overrideControl is not null)
                {
                    foundControls.Add(overrideControl);
                }
                else if (defaultControl is not null)
                {
                    foundControls.Add(defaultControl);
                }
            }
        }

        public static void Save(PlayerInput playerInput)
        {
            if (playerInput.devices.Count == 0) { throw new InvalidOperationException("playerInput.devices.Count == 0"); }

            // 200 is only the starting capacity; the list grows if there are more overridden
            // bindings.
            var bindingCollection = new BindingCollection
            {
                overrides = new List<BindingOverride>(200)
            };
            foreach (var actionMap in playerInput.actions.actionMaps)
            {
                foreach (var action in actionMap.actions)
                {
                    foreach (var binding in action.bindings)
                    {
                        // Only overridden bindings are written, so the file stores differences
                        // from the action asset rather than a full copy.
                        if (!binding.hasOverrides) { continue; }
                        var bindingOverride = new BindingOverride
                        {
                            map = actionMap.name,
                            action = action.name,
                            bindingPath = binding.path,
                            overridePath = binding.overridePath,
                            overrideInteractions = binding.overrideInteractions,
                            overrideProcessors = binding.overrideProcessors,
                        };
                        bindingCollection.overrides.Add(bindingOverride);
                    }
                }
            }
            var json = JsonUtility.ToJson(bindingCollection);
            var (filePath, directoryPath) = ConstructPath(playerInput.playerIndex, playerInput.devices[0]);
            // CreateDirectory does nothing when the folder already exists, so this is needed only
            // on the first save.
            Directory.CreateDirectory(directoryPath);
            File.WriteAllText(filePath, json, Encoding.UTF8);
        }

        private static (string filePath, string directoryPath) ConstructPath(int playerIndex, UnityEngine.InputSystem.InputDevice device)
        {
            // Example: player index 0 with a device of runtime type DualShock4GamepadHID gives
            // ".../Steam/Input/KeyRebind_1_DualShock4GamepadHID.json". The number is one-based,
            // and the runtime type name means different device classes keep separate files.
            var reboundDirectoryPath = $"{Application.persistentDataPath}/Steam/Input/";
            var deviceNameText = device.GetType().Name;
            var fileNameText = $"KeyRebind_{playerIndex + 1}_{deviceNameText}.json";
            var ret = Path.Combine(reboundDirectoryPath, fileNameText);
            return (ret, reboundDirectoryPath);
        }

        /// <summary>
        /// The lookup order is the player's own file, then player 0's file (only when
        /// defaultToPlayer0 is set and playerIndex &gt; 0), then CreateDefaultJson. Player 0 never
        /// gets a second path, so it goes straight from its own file to the built-in defaults.
        /// </summary>
        private static BindingCollection LoadBindingCollectionOrDefault(int playerIndex, UnityEngine.InputSystem.InputDevice device, bool defaultToPlayer0)
        {
            var (filePath, _) = ConstructPath(playerIndex, device);
            string defaultFilePath = null;
            if (playerIndex > 0) { (defaultFilePath, _) = ConstructPath(0, device); }

            BindingCollection bindingCollection;
            // The switch on true works as an if/else chain: the case guards are tested in order,
            // and the first existing file is used.
            switch (true)
            {
                case { } when File.Exists(filePath):
                    var json = File.ReadAllText(filePath, Encoding.UTF8);
                    bindingCollection = JsonUtility.FromJson<BindingCollection>(json);
                    break;
                case { } when defaultToPlayer0 && defaultFilePath is not null && File.Exists(defaultFilePath):
                    var defaultJson = File.ReadAllText(defaultFilePath, Encoding.UTF8);
                    bindingCollection = JsonUtility.FromJson<BindingCollection>(defaultJson);
                    break;
                default:
                    bindingCollection = CreateDefaultJson(device);
                    break;
            }
            return bindingCollection;
        }

        /// <summary>
        /// Removes overrides from every action in the asset, including maps the loaded data never
        /// mentions.
        /// </summary>
        private static void ClearOverrides(PlayerInput playerInput)
        {
            foreach (var inputAction in playerInput.actions)
            {
                inputAction.RemoveAllBindingOverrides();
            }
        }

        /// <summary>
        /// JsonUtility serializes these public fields by name, so renaming a field stops older
        /// saved files from filling it.
        /// </summary>
        [Serializable]
        private struct BindingCollection
        {
            public List<BindingOverride> overrides;
        }

        [Serializable]
        private struct BindingOverride
        {
            public string map;
            public string action;
            public string bindingPath;
            public string overridePath;
            public string overrideProcessors;
            public string overrideInteractions;
        }
    }
}
