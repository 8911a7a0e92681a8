/*
 * Groups input-action overrides by controller option type. Each override pairs a referenced
 * action, read for its name, with an action property read for its bindings.
 */
using System;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Utilities;

namespace Gardador.SBW
{
    [Serializable]
    public class PlayerInputActionOverrideSetting
    {
        [SerializeField] private ControllerOptionType operationType;
        public ControllerOptionType OperationType => operationType;

        [SerializeField]
        private PlayerInputActionOverride[] inputActionOverrides;
        public PlayerInputActionOverride[] InputActionOverrides => inputActionOverrides;
    }

    [Serializable]
    public class PlayerInputActionOverride
    {
        [SerializeField]
        InputActionReference actionReference;
        [SerializeField]
        InputActionProperty overrideBinding;

        /// <summary>
        /// Reads through the reference on every call, so the name always follows the referenced
        /// action asset.
        /// </summary>
        public string GetActionName => actionReference.action.name;

        /// <summary>
        /// Returns the bindings of the override property's action, not those of the referenced
        /// action.
        /// </summary>
        public ReadOnlyArray<InputBinding> GetBindings => overrideBinding.action.bindings;
    }
}
