// Working replacement for the Input System's UI module and multiplayer event system: the module's Navigate, Submit and Cancel actions drive move, submit and cancel on its event system's selection.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.InputSystem.UI
{
    public class InputSystemUIInputModule : BaseInputModule
    {
        static readonly string[] defaultActions = { "UI/Point", "UI/Click", "UI/MiddleClick", "UI/RightClick", "UI/ScrollWheel", "UI/Navigate", "UI/Submit", "UI/Cancel", "UI/TrackedDevicePosition", "UI/TrackedDeviceOrientation" };
        const int Point = 0, LeftClick = 1, MiddleClick = 2, RightClick = 3, ScrollWheel = 4, Move = 5, Submit = 6, Cancel = 7, TrackedPosition = 8, TrackedOrientation = 9;

        [SerializeField] InputActionAsset m_ActionsAsset;
        [SerializeField] InputActionReference[] m_References = new InputActionReference[10];
        [SerializeField] string[] m_WantedActions = (string[])defaultActions.Clone();
        const float MoveRepeatDelay = 0.5f;
        const float MoveRepeatRate = 0.1f;
        readonly List<InputAction> enabledHere = new List<InputAction>();
        MoveDirection lastMove = MoveDirection.None;
        float nextMoveTime;

        public InputActionAsset actionsAsset
        {
            get
            {
                return m_ActionsAsset;
            }
            set
            {
                if (value == m_ActionsAsset)
                {
                    return;
                }
                Unhook();
                m_ActionsAsset = value;
                // Each reference follows to the action of the same name in the new asset.
                for (int index = 0; index < m_References.Length; index++)
                {
                    InputAction action = value == null || m_WantedActions[index] == null ? null : value.FindAction(m_WantedActions[index]);
                    m_References[index] = action == null ? null : InputActionReference.Create(action);
                }
                Hook();
            }
        }

        public InputActionReference point { get => Get(Point); set => Set(Point, value); }
        public InputActionReference leftClick { get => Get(LeftClick); set => Set(LeftClick, value); }
        public InputActionReference middleClick { get => Get(MiddleClick); set => Set(MiddleClick, value); }
        public InputActionReference rightClick { get => Get(RightClick); set => Set(RightClick, value); }
        public InputActionReference scrollWheel { get => Get(ScrollWheel); set => Set(ScrollWheel, value); }
        public InputActionReference move { get => Get(Move); set => Set(Move, value); }
        public InputActionReference submit { get => Get(Submit); set => Set(Submit, value); }
        public InputActionReference cancel { get => Get(Cancel); set => Set(Cancel, value); }
        public InputActionReference trackedDevicePosition { get => Get(TrackedPosition); set => Set(TrackedPosition, value); }
        public InputActionReference trackedDeviceOrientation { get => Get(TrackedOrientation); set => Set(TrackedOrientation, value); }

        InputActionReference Get(int slot)
        {
            return m_References[slot];
        }

        void Set(int slot, InputActionReference reference)
        {
            Unhook();
            m_References[slot] = reference;
            m_WantedActions[slot] = reference?.action?.ToString();
            Hook();
        }

        public void UnassignActions()
        {
            Unhook();
            m_ActionsAsset = null;
            for (int index = 0; index < m_References.Length; index++)
            {
                m_References[index] = null;
                m_WantedActions[index] = null;
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            Hook();
        }

        protected override void OnDisable()
        {
            Unhook();
            base.OnDisable();
        }

        // Actions of an asset that no PlayerInput owns are enabled by the module while it is enabled; a player's own actions follow its action maps.
        void Hook()
        {
            if (!isActiveAndEnabled)
            {
                return;
            }
            foreach (InputActionReference reference in m_References)
            {
                InputAction action = reference == null ? null : reference.action;
                if (action != null && !action.enabled && action.actionMap?.asset?.ownerPlayer == null)
                {
                    action.Enable();
                    enabledHere.Add(action);
                }
            }
        }

        void Unhook()
        {
            foreach (InputAction action in enabledHere)
            {
                action.Disable();
            }
            enabledHere.Clear();
        }

        InputAction Action(int slot)
        {
            InputActionReference reference = m_References[slot];
            InputAction action = reference == null ? null : reference.action;
            return action != null && action.enabled ? action : null;
        }

        /// <summary>
        /// Only the move, submit and cancel actions are read here; point, click, scroll-wheel and
        /// tracked-device references are stored but raise no pointer events. The Input System's
        /// module also processes pointers, clicks and scrolling.
        /// </summary>
        public override void Process()
        {
            EventSystem system = eventSystem;
            if (!isActiveAndEnabled || system == null)
            {
                return;
            }
            if (!system.sendNavigationEvents)
            {
                return;
            }
            Vector2 moveVector = Action(Move)?.ReadValue<Vector2>() ?? Vector2.zero;
            MoveDirection direction = DetermineMoveDirection(moveVector.x, moveVector.y, 0.6f);
            if (direction == MoveDirection.None)
            {
                lastMove = MoveDirection.None;
            }
            else if (direction != lastMove || Time.unscaledTime >= nextMoveTime)
            {
                // The first step in a new direction waits 0.5 seconds before repeating and later
                // steps every 0.1 seconds. These match the Input System's default repeat delay and
                // rate, but here they are constants with no properties to change them.
                nextMoveTime = Time.unscaledTime + (direction != lastMove ? MoveRepeatDelay : MoveRepeatRate);
                lastMove = direction;
                ExecuteEvents.Execute(system.currentSelectedGameObject, new AxisEventData(system) { moveVector = moveVector, moveDir = direction }, ExecuteEvents.moveHandler);
            }
            if (Action(Submit)?.WasPressedThisFrame() == true)
            {
                ExecuteEvents.Execute(system.currentSelectedGameObject, GetBaseEventData(), ExecuteEvents.submitHandler);
            }
            if (Action(Cancel)?.WasPressedThisFrame() == true)
            {
                ExecuteEvents.Execute(system.currentSelectedGameObject, GetBaseEventData(), ExecuteEvents.cancelHandler);
            }
        }
    }

    public class MultiplayerEventSystem : EventSystem
    {
        /// <summary>
        /// The player root is only stored. The Input System's MultiplayerEventSystem uses it to
        /// limit this player's UI interaction to objects under that root.
        /// </summary>
        [SerializeField] GameObject m_PlayerRoot;

        public GameObject playerRoot
        {
            get
            {
                return m_PlayerRoot;
            }
            set
            {
                m_PlayerRoot = value;
            }
        }

        // Every multiplayer event system processes its own module each frame, as the current one while it does.
        protected override void Update()
        {
            EventSystem original = current;
            current = this;
            try
            {
                base.Update();
            }
            finally
            {
                current = original;
            }
        }
    }

    /// <summary>
    /// Only adds a Mouse device named VirtualMouse while enabled and removes it on disable. Unlike
    /// the Input System's VirtualMouseInput, no stick or button actions move this mouse or press
    /// its buttons, and no cursor graphic is drawn.
    /// </summary>
    public class VirtualMouseInput : MonoBehaviour
    {
        public Mouse virtualMouse { get; private set; }

        void OnEnable()
        {
            virtualMouse ??= InputSystem.AddDevice<Mouse>("VirtualMouse");
            if (!virtualMouse.added)
            {
                InputSystem.AddDevice(virtualMouse);
            }
        }

        void OnDisable()
        {
            InputSystem.RemoveDevice(virtualMouse);
        }
    }
}
