/*
 * Switches a PlayerInput between action maps with stack-based undo. Each Switch pushes the current
 * map before changing it, and Revert pops and restores that map, so calls must pair up in last-in,
 * first-out order. SwitchUI can also swap the player's UI input module, pushing the old module on
 * a second stack that Revert restores when asked. Dispose disables the maps this object enabled,
 * disposes InputActions and unsubscribes from control changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Gardador.SBW.InputImposter;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.UI;
using Zenject;

namespace Gardador.SBW
{
    public class InputActionMapSwitcher : IDisposable
    {
        InputActions inputActions;

        public InputActions InputActions => inputActions;

        readonly PlayerInput playerInput;

        readonly Stack<InputActionMap> oldActionMapStack = new Stack<InputActionMap>();
        readonly Stack<InputSystemUIInputModule> oldUIInputModuleStack = new Stack<InputSystemUIInputModule>();

        private List<InputActionMap> inputActionMaps = new List<InputActionMap>();

        public InputActionMapSwitcher(PlayerInput playerInput)
        {
            this.playerInput = playerInput;
            // The starting map is pushed so that one extra Revert returns to it. If that map was
            // null, that Revert does nothing.
            oldActionMapStack.Push(playerInput.currentActionMap);
            inputActions = new InputActions(playerInput);
            playerInput.onControlsChanged += OnControlsChanged;
        }

        public void Switch(InputActionMap inputActionMap)
        {
            oldActionMapStack.Push(playerInput.currentActionMap);
            playerInput.SwitchCurrentActionMap(inputActionMap.name);

            // Each map is enabled once and remembered, so Dispose can disable every map that was
            // switched to but the one the player still uses.
            if (!inputActionMaps.Contains(inputActionMap))
            {
                inputActionMap.Enable();
                inputActionMaps.Add(inputActionMap);
            }
        }

        public void SwitchUI()
        {
            Switch(inputActions.UI.Get());
        }

        public void SwitchUI(InputSystemUIInputModule uiInputModule)
        {
            // The old module is pushed before the map switch; Revert(true) pops it back.
            oldUIInputModuleStack.Push(playerInput.uiInputModule);
            playerInput.uiInputModule = uiInputModule;

            SwitchUI();
        }

        public void SwitchStageSelectMap()
        {
            Switch(inputActions.StageSelectMap.Get());
        }

        public void Revert(bool revertUIInputModule = false)
        {
            // The module is restored only while inputActions.UI reports enabled. If the module
            // stack is empty, the module is set to null.
            if (revertUIInputModule && inputActions.UI.enabled)
            {
                var module = oldUIInputModuleStack.Count > 0
                    ? oldUIInputModuleStack.Pop()
                    : null;
                playerInput.uiInputModule = module;
            }

            // Pop on an empty stack throws, so calling Revert more times than Switch plus one
            // fails.
            var mapToSwitch = oldActionMapStack.Pop();
            if (mapToSwitch == null) return;

            playerInput.SwitchCurrentActionMap(mapToSwitch.name);
        }

        public void Dispose()
        {
            foreach (var inputActionMap in inputActionMaps.Where(map => map != playerInput.currentActionMap))
            {
                inputActionMap.Disable();
            }

            // InputActions is disposed after the maps are disabled, and the handler is removed so
            // the PlayerInput no longer calls back into this object.
            inputActions.Dispose();
            playerInput.onControlsChanged -= OnControlsChanged;
        }

        private void OnControlsChanged(PlayerInput input)
        {
        }
    }
}
