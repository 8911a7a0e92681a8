/*
 * Implements a SmartFormat formatter named "guide" that turns a string such as "Player/Jump"
 * (action map, then action) into a key guide for one player. The guide is a quoted key name for
 * keyboard bindings, or a TextMeshPro sprite tag for controller buttons. GetSpriteName first picks
 * a PlayerInput: the override statics, then PlayerInputHolder, then one found in the scene. It
 * then finds the action and gathers a "Device-control" sprite name for each bound control, tagged
 * with its ControllerType, and returns the first name whose type matches the player's first
 * device. GetDeviceName and GetControllerType map Input System device classes to that sprite
 * prefix and enum, with a separate SteamDeck result for XInput devices when Steam reports a Steam
 * Deck.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Localization.SmartFormat.Core.Extensions;
using UnityEngine.Pool;
using UnityEngine.Profiling;
using InputSystem = UnityEngine.InputSystem;
using XInput = UnityEngine.InputSystem.XInput;
using DualShock = UnityEngine.InputSystem.DualShock;

namespace Gardador.SBW
{
    [Serializable]
    public class InputGuideFormatter : FormatterBase
    {
        /// <summary>
        /// Controller families used to match candidate sprite names against the player's device;
        /// Unknown is returned for unrecognised devices and used when the PlayerInput has no paired
        /// device.
        /// </summary>
        public enum ControllerType
        {
            Unknown,
            Keyboard,
            Xbox,
            DualSense,
            NPad,
            SteamDeck
        }
        
        /// <summary>
        /// Each key is the class name plus a suffix, built with nameof, so renaming the class
        /// changes every key value.
        /// </summary>
        public const string EditorOverrideControllerTypeKeyAll = nameof(InputGuideFormatter) + "_Controller_all";
        public const string EditorOverrideControllerTypeKey1 = nameof(InputGuideFormatter) + "_Controller_1";
        public const string EditorOverrideControllerTypeKey2 = nameof(InputGuideFormatter) + "_Controller_2";
        public const string EditorOverrideControllerTypeKey3 = nameof(InputGuideFormatter) + "_Controller_3";
        public const string EditorOverrideControllerTypeKey4 = nameof(InputGuideFormatter) + "_Controller_4";

        /// <summary>
        /// デバッグやシネマン用に強制的に特定プレイヤーのデバイスで再生してほしい場合
        /// 再生する前に代入しておき、再生後、再度nullを代入してクリアすること
        /// </summary>
        public static int? showAsSlot = null;
        
        /// <summary>
        /// デバッグやシネマン用に強制的に特定操作デバイスで再生してほしい場合
        /// 再生する前に代入しておき、再生後、再度nullを代入してクリアすること
        /// </summary>
        public static ControllerType? showAsDevice = null;
        
        /// <summary>
        /// デバッグやシネマン用に強制的にプレイヤーのPlayerInputを参照してキーガイドを取得してほしい場合
        /// 再生する前に代入しておき、再生後、再度nullを代入してクリアすること
        /// </summary>
        public static InputSystem.PlayerInput showAsPlayerInput = null;
        
        /// <summary>
        /// Lists the name a smart string uses to select this formatter; a new array is built on
        /// each access.
        /// </summary>
        public override string[] DefaultNames => new[] { "guide" };

        /// <summary>
        /// Only string values are handled; anything else returns false so SmartFormat can try other
        /// formatters. A string always returns true, even when no sprite is found and nothing is
        /// written, which leaves the placeholder empty.
        /// </summary>
        public override bool TryEvaluateFormat(IFormattingInfo formattingInfo)
        {
            string inputNames = formattingInfo.CurrentValue as string;

            if (inputNames != null)
            {
                // The first segment is the map name and the second the action name; further
                // segments are ignored and all bindings of the action are considered.
                var input = inputNames.Split('/');
                string spriteName = GetSpriteName(input[0], input[1]);
                if (!string.IsNullOrEmpty(spriteName))
                {
                    // Keyboard sprite names look like "Keyboard-space"; the prefix is removed and
                    // the key name is written in quotes instead of as an icon.
                    if (spriteName.Contains("Keyboard"))
                    {
                        formattingInfo.Write("\"" + spriteName.Replace("Keyboard-", "") + "\"");
                    }
                    else
                    {
                        //文字列ではなくIconとして表示
                        formattingInfo.Write("<sprite name=\"" + spriteName + "\">");
                    }
                }
                return true;
            }
            else
            {
                return false;
            }
        }

        public static string GetSpriteName(string mapName, string actionName, int bindingIndex = -1)
        {
            // Priority, highest first: showAsPlayerInput, then whatever is returned for
            // showAsSlot, then PlayerInputHolder.Current, with FindObjectOfType used when the
            // holder has no instance. If the slot lookup returns null, the result is "" even when
            // the holder has a player.
            InputSystem.PlayerInput playerInput = !PlayerInputHolder.IsNullInstance ? PlayerInputHolder.Instance.Current : UnityEngine.Object.FindObjectOfType<InputSystem.PlayerInput>();
            if (showAsPlayerInput != null)
            {
                playerInput = showAsPlayerInput;
            }
            else if (showAsSlot != null)
            {
                playerInput = PcPlayerInputAssigner.TryGetDeviceForSlot((int) showAsSlot);                
            }
                
            if (playerInput == null)
            {
                //ゲーム起動直後、PlayerInputHolderのCurrentがnullになる場合がある        
                //そんな場合は空文字を返す
                return "";
            }

            // With throwIfNotFound set to false, unknown map or action names give null, so they
            // produce "" instead of an exception.
            var actionMap = playerInput.actions.FindActionMap(mapName, false);
            if (actionMap == null)
            { return ""; }

            var inputAction = actionMap.FindAction(actionName, false);
            if (inputAction == null)
            { return ""; }

            using PooledObject<List<(string, ControllerType)>> disposable = CollectionPool<List<(string, ControllerType)>, (string, ControllerType)>.Get(out var spriteNames);
            
            // spriteNames comes from a pool and goes back to it when the method exits. Every
            // binding adds entries, or only the binding at bindingIndex when that is 0 or more.
            for (int i = 0; i < inputAction.bindings.Count; i++)
            {
                if (bindingIndex >= 0 && bindingIndex != i)
                {
                    continue;
                }

                var binding = inputAction.bindings[i];

                // For a OneModifier composite, the controls for the action's binding at index 2
                // are collected and the loop stops, so later bindings add nothing.
                if (binding.isComposite && binding.effectivePath == "OneModifier")
                {
                    var ctrlTabBinding = inputAction.bindings[2];
                    using var controls = InputSystem.InputSystem.FindControls(ctrlTabBinding.effectivePath);
                    AddControlList(controls);
                    break;
                }
                else
                {
                    var controls = InputSystem.InputSystem.FindControls(binding.effectivePath);

                    // 現在の入力デバイス内に左右された方向キーだけ操作に存在する場合は、ひとまとめにする
                    try
                    {
                        // Directional parts are merged into one entry. If the action has more than
                        // one binding and every control found for this path has an icon name
                        // containing "/left" or "/right" (e.g. "dpad/left", "dpad/right"), a
                        // single "<device>-dpad-lr" entry is added for the first control's device.
                        if (inputAction.bindings.Count > 1
                        && controls.Select(control => GetIconName(control)).Count() > 0
                        && controls.Select(control => GetIconName(control)).All(iconName => iconName.Contains("/left") || iconName.Contains("/right")))
                        {
                            var control = controls.First();
                            spriteNames.Add(($"{GetDeviceName(controls.First().device)}-dpad-lr", GetControllerType(control.device)));
                        }
                        else
                        {
                            AddControlList(controls);
                        }
                    }
                    finally
                    {
                        // InputControlList holds native memory, so it is disposed in finally even
                        // if the icon-name checks throw.
                        controls.Dispose();                    
                    }
                }
            }

            string spriteName = "";
            
            ControllerType playerControllerType = ControllerType.Unknown;
            // Only the player's first paired device sets its type; with no devices the type stays
            // Unknown, and a non-null showAsDevice replaces it in either case.
            if(playerInput.devices.Count > 0) { playerControllerType = GetControllerType(playerInput.devices[0]); }

            playerControllerType = (showAsDevice != null  ? (ControllerType)showAsDevice : playerControllerType);

            // With several candidates and a known type, the first entry of that type wins. For
            // example, [("Keyboard-space", Keyboard), ("XInput-buttonSouth", Xbox)] for an Xbox
            // player gives "XInput-buttonSouth". Otherwise FirstOrDefault applies the same match,
            // and its default tuple has a null name that becomes "".
            if (spriteNames.Count > 1 && playerControllerType != ControllerType.Unknown)
            {
                foreach (var value in spriteNames)
                {
                    var name = value.Item1;
                    var controllerType = value.Item2;
                    if (controllerType == playerControllerType)
                    {
                        spriteName = name;
                        break;
                    }
                }
            }
            else
            {
                spriteName = spriteNames.FirstOrDefault(i => i.Item2 == playerControllerType).Item1 ?? "";
            }
            
            return spriteName;
            
            // Adds one entry per control whose device has a non-empty prefix. Direction suffixes
            // are stripped so all parts of a stick or d-pad share one name: "dpad/up" becomes
            // "dpad", giving "XInput-dpad". Repeated names are not merged.
            void AddControlList(InputSystem.InputControlList<InputSystem.InputControl> controls)
            {
                foreach (var control in controls)
                {
                    var deviceName = GetDeviceName(control.device);
                    var controllerType = GetControllerType(control.device);
                    if (!string.IsNullOrEmpty(deviceName))
                    {
                        var iconName = GetIconName(control);
                        iconName = iconName.Replace("/up", "");
                        iconName = iconName.Replace("/down", "");
                        iconName = iconName.Replace("/left", "");
                        iconName = iconName.Replace("/right", "");
                        spriteNames.Add(($"{deviceName}-{iconName}", controllerType));
                    }
                }
            }

            
        }

        /// <summary>
        /// Input System control paths have the form "/&lt;deviceName&gt;/&lt;control&gt;", so
        /// skipping the name plus two slashes leaves the control part. For "/Keyboard/space", the
        /// name is 8 characters, so the result starts at index 10 and is "space"; nested controls
        /// keep their inner slash, as in "dpad/up".
        /// </summary>
        public static string GetIconName(InputSystem.InputControl control)
        {
            return control.path[(control.device.name.Length + 2)..];
        }

        /// <summary>
        /// Arm order matters: DualShockGamepad and XInputController are Gamepads and are tested
        /// before the general Gamepad arm, which gives any other gamepad the "DualShock" prefix. An
        /// unmatched device gives "", which AddControlList skips.
        /// </summary>
        public static string GetDeviceName(InputSystem.InputDevice device, int playerSlot = -1)
        {
            if (SteamManager.Initialized && SteamManager.IsRunningOnSteamDeck && device is XInput.XInputController)
            {
                // Steam Deck XInput上の操作に対してSteamボタンアイコンなしのxboxアイコン画像を利用する
                return "SteamDeck";
            }
            
            return device switch
            {
                DualShock::DualShockGamepad => "DualShock",
                XInput.XInputController => "XInput",
                InputSystem.Gamepad => "DualShock",
                InputSystem.Keyboard => "Keyboard",
                InputSystem.Mouse => "Mouse",
                _ => ""
            };
        }
        
        /// <summary>
        /// Maps an enum value to the same prefixes the device overload produces, plus "NPad";
        /// Unknown gives "".
        /// </summary>
        public static string GetDeviceName(ControllerType controllerType)
        {
            return controllerType switch
            {
                ControllerType.Keyboard => "Keyboard",
                ControllerType.Xbox => "XInput",
                ControllerType.DualSense => "DualShock",
                ControllerType.NPad => "NPad",
                ControllerType.SteamDeck => "SteamDeck",
                _ => ""
            };
        }
        
        /// <summary>
        /// Follows GetDeviceName(device) but returns the enum: other Gamepads map to Xbox here, and
        /// Mouse maps to Keyboard so mouse bindings match a keyboard player.
        /// </summary>
        public static ControllerType GetControllerType(InputSystem.InputDevice device, int playerSlot = -1)
        {
            if (SteamManager.Initialized && SteamManager.IsRunningOnSteamDeck && device is XInput.XInputController)
            {
                // Steam Deck XInput上の操作に対してSteamボタンアイコンなしのxboxアイコン画像を利用する
                return ControllerType.SteamDeck;
            }
            return device switch
            {
                DualShock::DualShockGamepad => ControllerType.DualSense,
                XInput.XInputController => ControllerType.Xbox,
                InputSystem.Gamepad => ControllerType.Xbox,
                InputSystem.Keyboard => ControllerType.Keyboard,
                InputSystem.Mouse => ControllerType.Keyboard,
                _ => ControllerType.Unknown
            };
        }
    }
}
