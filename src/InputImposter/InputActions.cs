/*
 * Gives named fields for the actions of a PlayerInput's action asset. The constructor passes the
 * same PlayerInput to two nested wrappers. Each wrapper looks up one action map by name, then each
 * of that map's actions by string. All of them point into the same asset, so the outer Enable and
 * Disable switch every map in it, while a nested Enable or Disable switches only its own map.
 */
using UnityEngine.InputSystem;

namespace Gardador.SBW.InputImposter
{
    public class InputActions
    {
        public UIActions UI;
        public StageSelectMapActions StageSelectMap;
        /// <summary>
        /// Kept so that Enable and Disable act on the whole asset rather than on a single map.
        /// </summary>
        private InputActionAsset asset;

        public InputActions(PlayerInput playerInput)
        {
            this.asset = playerInput.actions;
            this.UI = new UIActions(playerInput);
            this.StageSelectMap = new StageSelectMapActions(playerInput);
        }
        public void Enable() { this.asset.Enable(); }
        public void Disable() { this.asset.Disable(); }
        /// <summary>
        /// Does no cleanup; the asset is read from the PlayerInput rather than created here.
        /// </summary>
        public void Dispose() { }

        public class UIActions
        {
            private InputActionMap map;
            public InputAction Navigate;
            public InputAction Submit;
            public InputAction Cancel;
            public InputAction WorldMap;
            public InputAction LeftStick;
            public InputAction RightStick;
            public InputAction ControllerSupportKeyL;
            public InputAction ControllerSupportKeyR;
            public InputAction Start;
            public InputAction Delete;
            public InputAction Status;
            public InputAction RestoreDefault;
            public InputAction StageMap;
            /// <summary>
            /// Reports the live state of the map, which the outer asset-wide Enable and Disable
            /// also change.
            /// </summary>
            public bool enabled => map.enabled;

            public InputActionMap Get() => map;
            public UIActions(PlayerInput playerInput)
            {
                // nameof gives the literal "UI", so renaming the outer UI field also changes the
                // map name searched for in the asset.
                this.map = playerInput.actions.FindActionMap(nameof(UI), throwIfNotFound: false);
                // Each lookup passes throwIfNotFound false, so an action name absent from the map
                // leaves its field null and callers must check it before use.
                this.Navigate = this.map.FindAction("Navigate", throwIfNotFound: false);
                this.Submit = this.map.FindAction("Submit", throwIfNotFound: false);
                this.Cancel = this.map.FindAction("Cancel", throwIfNotFound: false);
                this.WorldMap = this.map.FindAction("WorldMap", throwIfNotFound: false);
                this.LeftStick = this.map.FindAction("LeftStick", throwIfNotFound: false);
                this.RightStick = this.map.FindAction("RightStick", throwIfNotFound: false);
                this.ControllerSupportKeyL = this.map.FindAction("ControllerSupportKeyL", throwIfNotFound: false);
                this.ControllerSupportKeyR = this.map.FindAction("ControllerSupportKeyR", throwIfNotFound: false);
                this.Start = this.map.FindAction("Start", throwIfNotFound: false);
                this.Delete = this.map.FindAction("Delete", throwIfNotFound: false);
                this.Status = this.map.FindAction("Status", throwIfNotFound: false);
                this.RestoreDefault = this.map.FindAction("RestoreDefault", throwIfNotFound: false);
                this.StageMap = this.map.FindAction("StageMap", throwIfNotFound: false);
            }

            public void Enable() { this.map.Enable(); }
            public void Disable() { this.map.Disable(); }
        }

        public class StageSelectMapActions
        {
            private InputActionMap map;
            public InputAction Status;
            public InputAction WorldMap;
            public InputAction Option;
            public InputAction Move;
            public InputAction Submit;
            public bool enabled => map.enabled;

            public InputActionMap Get() => map;
            /// <summary>
            /// Unlike UIActions this wrapper has no Enable or Disable, so its map is switched
            /// through Get() or the outer asset-wide methods.
            /// </summary>
            public StageSelectMapActions(PlayerInput playerInput)
            {
                // nameof gives "StageSelectMap", which ties the map lookup to the outer field's
                // name.
                this.map = playerInput.actions.FindActionMap(nameof(StageSelectMap), throwIfNotFound: false);
                this.Status = this.map.FindAction("Status", throwIfNotFound: false);
                this.WorldMap = this.map.FindAction("WorldMap", throwIfNotFound: false);
                this.Option = this.map.FindAction("Option", throwIfNotFound: false);
                this.Move = this.map.FindAction("Move", throwIfNotFound: false);
                this.Submit = this.map.FindAction("Submit", throwIfNotFound: false);
            }
        }
    }
}
