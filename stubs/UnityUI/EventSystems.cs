// Working replacement for uGUI's event system: selection per EventSystem, event data, handler interfaces and ExecuteEvents; the input module sends submit, cancel and move.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }

    public interface ISubmitHandler : IEventSystemHandler
    {
        void OnSubmit(BaseEventData eventData);
    }

    public interface ICancelHandler : IEventSystemHandler
    {
        void OnCancel(BaseEventData eventData);
    }

    public interface ISelectHandler : IEventSystemHandler
    {
        void OnSelect(BaseEventData eventData);
    }

    public interface IDeselectHandler : IEventSystemHandler
    {
        void OnDeselect(BaseEventData eventData);
    }

    public interface IMoveHandler : IEventSystemHandler
    {
        void OnMove(AxisEventData eventData);
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IPointerEnterHandler : IEventSystemHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler : IEventSystemHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public enum MoveDirection
    {
        Left,
        Up,
        Right,
        Down,
        None
    }

    public class BaseEventData
    {
        readonly EventSystem eventSystem;

        public BaseEventData(EventSystem eventSystem)
        {
            this.eventSystem = eventSystem;
        }

        /// <summary>
        /// With a null EventSystem, currentInputModule and selectedObject give null and setting
        /// selectedObject does nothing in this stub; uGUI dereferences the event system here and
        /// throws a NullReferenceException.
        /// </summary>
        public BaseInputModule currentInputModule => eventSystem?.currentInputModule;

        public GameObject selectedObject
        {
            get
            {
                return eventSystem?.currentSelectedGameObject;
            }
            set
            {
                eventSystem?.SetSelectedGameObject(value, this);
            }
        }
    }

    public class AxisEventData : BaseEventData
    {
        public AxisEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        public Vector2 moveVector { get; set; }

        public MoveDirection moveDir { get; set; }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton
        {
            Left,
            Right,
            Middle
        }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        public int pointerId { get; set; }
        public Vector2 position { get; set; }
        public InputButton button { get; set; }
    }

    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake()
        {
        }

        protected virtual void OnEnable()
        {
        }

        protected virtual void Start()
        {
        }

        protected virtual void OnDisable()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        public virtual bool IsActive()
        {
            return isActiveAndEnabled;
        }

        public bool IsDestroyed()
        {
            return this == null;
        }

        protected virtual void OnDidApplyAnimationProperties()
        {
        }

    }

    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> systems = new List<EventSystem>();

        [SerializeField] GameObject m_FirstSelected;
        [SerializeField] bool m_sendNavigationEvents = true;
        GameObject selected;
        bool selecting;

        static EventSystem()
        {
            EngineLoop.Resetting += systems.Clear;
        }

        public static EventSystem current
        {
            get
            {
                return systems.Count > 0 ? systems[0] : null;
            }
            // A value that is not in the list, such as a disabled system or null, is ignored
            // silently here, whereas uGUI logs an error for it.
            set
            {
                if (systems.Remove(value))
                {
                    systems.Insert(0, value);
                }
            }
        }

        public GameObject currentSelectedGameObject => selected;

        public GameObject firstSelectedGameObject
        {
            get
            {
                return m_FirstSelected;
            }
            set
            {
                m_FirstSelected = value;
            }
        }

        public bool sendNavigationEvents
        {
            get
            {
                return m_sendNavigationEvents;
            }
            set
            {
                m_sendNavigationEvents = value;
            }
        }

        public bool alreadySelecting => selecting;

        /// <summary>
        /// This stub takes the first active input module on the same GameObject and never activates
        /// or deactivates it; uGUI chooses the module by its ShouldActivateModule and activates it
        /// when the choice changes.
        /// </summary>
        public BaseInputModule currentInputModule => GetComponents<BaseInputModule>().FirstOrDefault(module => module.IsActive());

        public void SetSelectedGameObject(GameObject selected)
        {
            SetSelectedGameObject(selected, new BaseEventData(this));
        }

        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (selecting)
            {
                Debug.LogError("Attempting to select " + selected + " while already selecting an object.");
                return;
            }
            selecting = true;
            try
            {
                if (selected == this.selected)
                {
                    return;
                }
                ExecuteEvents.Execute(this.selected, pointer, ExecuteEvents.deselectHandler);
                this.selected = selected;
                ExecuteEvents.Execute(selected, pointer, ExecuteEvents.selectHandler);
            }
            finally
            {
                selecting = false;
            }
        }

        // Stand-in entries for tests: what the input module does on a Submit, Cancel or Navigate action.
        public void StandInSubmit()
        {
            // These send their events even when sendNavigationEvents is false; uGUI's input
            // modules send submit, cancel and move only while it is true.
            ExecuteEvents.Execute(selected, new BaseEventData(this), ExecuteEvents.submitHandler);
        }

        public void StandInCancel()
        {
            ExecuteEvents.Execute(selected, new BaseEventData(this), ExecuteEvents.cancelHandler);
        }

        public void StandInMove(MoveDirection direction)
        {
            Vector2 vector = direction == MoveDirection.Left ? Vector2.left : direction == MoveDirection.Right ? Vector2.right : direction == MoveDirection.Up ? Vector2.up : direction == MoveDirection.Down ? Vector2.down : Vector2.zero;
            ExecuteEvents.Execute(selected, new AxisEventData(this) { moveDir = direction, moveVector = vector }, ExecuteEvents.moveHandler);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (!systems.Contains(this))
            {
                systems.Add(this);
            }
        }

        protected override void OnDisable()
        {
            systems.Remove(this);
            base.OnDisable();
        }

        /// <summary>
        /// Here the first selected object is chosen in Start when nothing is selected yet; in uGUI
        /// the StandaloneInputModule selects it when the module is activated.
        /// </summary>
        protected override void Start()
        {
            base.Start();
            if (m_FirstSelected != null && selected == null)
            {
                SetSelectedGameObject(m_FirstSelected);
            }
        }

        protected virtual void Update()
        {
            if (current != this)
            {
                return;
            }
            currentInputModule?.Process();
        }

        public override string ToString()
        {
            return "<b>Selected:</b>" + selected;
        }
    }

    public abstract class BaseInputModule : UIBehaviour
    {
        public EventSystem eventSystem => GetComponent<EventSystem>();

        public abstract void Process();

        protected BaseEventData GetBaseEventData()
        {
            return new BaseEventData(eventSystem);
        }

        protected static MoveDirection DetermineMoveDirection(float x, float y, float deadZone)
        {
            if (new Vector2(x, y).sqrMagnitude < deadZone * deadZone)
            {
                return MoveDirection.None;
            }
            if (Math.Abs(x) > Math.Abs(y))
            {
                return x > 0f ? MoveDirection.Right : MoveDirection.Left;
            }
            return y > 0f ? MoveDirection.Up : MoveDirection.Down;
        }
    }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        public static EventFunction<ISubmitHandler> submitHandler { get; } = (handler, data) => handler.OnSubmit(data);
        public static EventFunction<ICancelHandler> cancelHandler { get; } = (handler, data) => handler.OnCancel(data);
        public static EventFunction<ISelectHandler> selectHandler { get; } = (handler, data) => handler.OnSelect(data);
        public static EventFunction<IDeselectHandler> deselectHandler { get; } = (handler, data) => handler.OnDeselect(data);
        public static EventFunction<IMoveHandler> moveHandler { get; } = (handler, data) => handler.OnMove(ValidateEventData<AxisEventData>(data));
        public static EventFunction<IPointerClickHandler> pointerClickHandler { get; } = (handler, data) => handler.OnPointerClick(ValidateEventData<PointerEventData>(data));
        public static EventFunction<IPointerDownHandler> pointerDownHandler { get; } = (handler, data) => handler.OnPointerDown(ValidateEventData<PointerEventData>(data));
        public static EventFunction<IPointerUpHandler> pointerUpHandler { get; } = (handler, data) => handler.OnPointerUp(ValidateEventData<PointerEventData>(data));
        public static EventFunction<IPointerEnterHandler> pointerEnterHandler { get; } = (handler, data) => handler.OnPointerEnter(ValidateEventData<PointerEventData>(data));
        public static EventFunction<IPointerExitHandler> pointerExitHandler { get; } = (handler, data) => handler.OnPointerExit(ValidateEventData<PointerEventData>(data));

        public static T ValidateEventData<T>(BaseEventData data) where T : class
        {
            return data as T ?? throw new ArgumentException("Invalid type: " + data?.GetType() + " passed to event expecting " + typeof(T).FullName);
        }

        static List<T> Handlers<T>(GameObject target)
        {
            List<T> handlers = new List<T>();
            if (target == null || !target.activeInHierarchy)
            {
                return handlers;
            }
            foreach (Component component in target.GetComponents<Component>())
            {
                if (component is T handler && (!(component is Behaviour behaviour) || behaviour.isActiveAndEnabled))
                {
                    handlers.Add(handler);
                }
            }
            return handlers;
        }

        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            List<T> handlers = Handlers<T>(target);
            foreach (T handler in handlers)
            {
                try
                {
                    functor(handler, eventData);
                }
                catch (Exception exception)
                {
                    Debug.LogException(exception);
                }
            }
            return handlers.Count > 0;
        }
    }
}
