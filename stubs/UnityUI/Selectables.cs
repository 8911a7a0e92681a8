// Working replacement for uGUI's selectables: selection, explicit and spatial navigation, Button's onClick on click or submit, Slider values; transitions draw nothing.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;

namespace UnityEngine.UI
{
    [Serializable]
    public struct Navigation : IEquatable<Navigation>
    {
        [Flags]
        public enum Mode
        {
            None = 0,
            Horizontal = 1,
            Vertical = 2,
            Automatic = 3,
            Explicit = 4
        }

        public Mode mode { get; set; }
        public bool wrapAround { get; set; }
        public Selectable selectOnUp { get; set; }
        public Selectable selectOnDown { get; set; }
        public Selectable selectOnLeft { get; set; }
        public Selectable selectOnRight { get; set; }

        public static Navigation defaultNavigation => new Navigation { mode = Mode.Automatic };

        public bool Equals(Navigation other)
        {
            return mode == other.mode && selectOnUp == other.selectOnUp && selectOnDown == other.selectOnDown && selectOnLeft == other.selectOnLeft && selectOnRight == other.selectOnRight;
        }
    }

    [Serializable]
    public struct ColorBlock
    {
        public Color normalColor { get; set; }
        public Color highlightedColor { get; set; }
        public Color pressedColor { get; set; }
        public Color selectedColor { get; set; }
        public Color disabledColor { get; set; }
        public float colorMultiplier { get; set; }
        public float fadeDuration { get; set; }

        public static ColorBlock defaultColorBlock => new ColorBlock { normalColor = Color.white, highlightedColor = Color.white, pressedColor = Color.white, selectedColor = Color.white, disabledColor = Color.white, colorMultiplier = 1f, fadeDuration = 0.1f };
    }

    public class Selectable : UIBehaviour, IMoveHandler, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
    {
        public enum Transition
        {
            None,
            ColorTint,
            SpriteSwap,
            Animation
        }

        static readonly List<Selectable> selectables = new List<Selectable>();

        [SerializeField] Navigation m_Navigation = Navigation.defaultNavigation;
        [SerializeField] Transition m_Transition = Transition.ColorTint;
        [SerializeField] ColorBlock m_Colors = ColorBlock.defaultColorBlock;
        [SerializeField] bool m_Interactable = true;
        [SerializeField] Graphic m_TargetGraphic;

        static Selectable()
        {
            EngineLoop.Resetting += selectables.Clear;
        }

        public static Selectable[] allSelectablesArray => selectables.ToArray();

        public static int allSelectableCount => selectables.Count;

        public Navigation navigation
        {
            get
            {
                return m_Navigation;
            }
            set
            {
                m_Navigation = value;
            }
        }

        public Transition transition
        {
            get
            {
                return m_Transition;
            }
            set
            {
                m_Transition = value;
            }
        }

        public ColorBlock colors
        {
            get
            {
                return m_Colors;
            }
            set
            {
                m_Colors = value;
            }
        }

        public Graphic targetGraphic
        {
            get
            {
                return m_TargetGraphic;
            }
            set
            {
                m_TargetGraphic = value;
            }
        }

        public Image image
        {
            get
            {
                return m_TargetGraphic as Image;
            }
            set
            {
                m_TargetGraphic = value;
            }
        }

        public bool interactable
        {
            get
            {
                return m_Interactable;
            }
            set
            {
                m_Interactable = value;
                EventSystem system = EventSystem.current;
                if (!value && system != null && system.currentSelectedGameObject == gameObject && !system.alreadySelecting)
                {
                    system.SetSelectedGameObject(null);
                }
            }
        }

        public virtual bool IsInteractable()
        {
            return m_Interactable;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (!selectables.Contains(this))
            {
                selectables.Add(this);
            }
        }

        protected override void OnDisable()
        {
            selectables.Remove(this);
            base.OnDisable();
        }

        public virtual void Select()
        {
            EventSystem system = EventSystem.current;
            if (system == null || system.alreadySelecting)
            {
                return;
            }
            system.SetSelectedGameObject(gameObject);
        }

        // Nearest selectable whose position lies in the given world direction (scored like uGUI: dot / squared distance).
        public Selectable FindSelectable(Vector3 direction)
        {
            direction = direction.normalized;
            Vector3 origin = transform.position;
            float bestScore = float.NegativeInfinity;
            Selectable best = null;
            foreach (Selectable candidate in selectables)
            {
                if (candidate == this || candidate == null || !candidate.IsInteractable() || candidate.navigation.mode == Navigation.Mode.None)
                {
                    continue;
                }
                Vector3 offset = candidate.transform.position - origin;
                float dot = Vector3.Dot(direction, offset);
                if (dot <= 0f)
                {
                    continue;
                }
                float score = dot / offset.sqrMagnitude;
                if (score > bestScore)
                {
                    bestScore = score;
                    best = candidate;
                }
            }
            return best;
        }

        Selectable FindInDirection(Navigation.Mode axis, Selectable explicitTarget, Vector3 direction)
        {
            if (m_Navigation.mode == Navigation.Mode.Explicit)
            {
                return explicitTarget;
            }
            return (m_Navigation.mode & axis) != 0 ? FindSelectable(transform.rotation * direction) : null;
        }

        public virtual Selectable FindSelectableOnLeft()
        {
            return FindInDirection(Navigation.Mode.Horizontal, m_Navigation.selectOnLeft, Vector3.left);
        }

        public virtual Selectable FindSelectableOnRight()
        {
            return FindInDirection(Navigation.Mode.Horizontal, m_Navigation.selectOnRight, Vector3.right);
        }

        public virtual Selectable FindSelectableOnUp()
        {
            return FindInDirection(Navigation.Mode.Vertical, m_Navigation.selectOnUp, Vector3.up);
        }

        public virtual Selectable FindSelectableOnDown()
        {
            return FindInDirection(Navigation.Mode.Vertical, m_Navigation.selectOnDown, Vector3.down);
        }

        public virtual void OnMove(AxisEventData eventData)
        {
            switch (eventData.moveDir)
            {
                case MoveDirection.Right:
                    Navigate(eventData, FindSelectableOnRight());
                    break;
                case MoveDirection.Up:
                    Navigate(eventData, FindSelectableOnUp());
                    break;
                case MoveDirection.Left:
                    Navigate(eventData, FindSelectableOnLeft());
                    break;
                case MoveDirection.Down:
                    Navigate(eventData, FindSelectableOnDown());
                    break;
            }
        }

        void Navigate(AxisEventData eventData, Selectable target)
        {
            if (target != null && target.IsActive())
            {
                eventData.selectedObject = target.gameObject;
            }
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }
            if (IsInteractable() && navigation.mode != Navigation.Mode.None && EventSystem.current != null)
            {
                EventSystem.current.SetSelectedGameObject(gameObject, eventData);
            }
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
        }

        public virtual void OnPointerEnter(PointerEventData eventData)
        {
        }

        public virtual void OnPointerExit(PointerEventData eventData)
        {
        }

        public virtual void OnSelect(BaseEventData eventData)
        {
        }

        public virtual void OnDeselect(BaseEventData eventData)
        {
        }
    }

    public class Button : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get
            {
                return m_OnClick;
            }
            set
            {
                m_OnClick = value;
            }
        }

        void Press()
        {
            if (!IsActive() || !IsInteractable())
            {
                return;
            }
            m_OnClick.Invoke();
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left)
            {
                Press();
            }
        }

        public virtual void OnSubmit(BaseEventData eventData)
        {
            Press();
        }
    }

    public class Slider : Selectable
    {
        public enum Direction
        {
            LeftToRight,
            RightToLeft,
            BottomToTop,
            TopToBottom
        }

        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        [SerializeField] RectTransform m_FillRect;
        [SerializeField] RectTransform m_HandleRect;
        [SerializeField] Direction m_Direction;
        [SerializeField] float m_MinValue;
        [SerializeField] float m_MaxValue = 1f;
        [SerializeField] bool m_WholeNumbers;
        [SerializeField] float m_Value;
        [SerializeField] SliderEvent m_OnValueChanged = new SliderEvent();

        public RectTransform fillRect
        {
            get
            {
                return m_FillRect;
            }
            set
            {
                m_FillRect = value;
            }
        }

        public RectTransform handleRect
        {
            get
            {
                return m_HandleRect;
            }
            set
            {
                m_HandleRect = value;
            }
        }

        public Direction direction
        {
            get
            {
                return m_Direction;
            }
            set
            {
                m_Direction = value;
            }
        }

        public float minValue
        {
            get
            {
                return m_MinValue;
            }
            set
            {
                m_MinValue = value;
                Set(m_Value, true);
            }
        }

        public float maxValue
        {
            get
            {
                return m_MaxValue;
            }
            set
            {
                m_MaxValue = value;
                Set(m_Value, true);
            }
        }

        public bool wholeNumbers
        {
            get
            {
                return m_WholeNumbers;
            }
            set
            {
                m_WholeNumbers = value;
                Set(m_Value, true);
            }
        }

        public virtual float value
        {
            get
            {
                return m_WholeNumbers ? Mathf.Round(m_Value) : m_Value;
            }
            set
            {
                Set(value, true);
            }
        }

        public float normalizedValue
        {
            get
            {
                return Mathf.Approximately(m_MinValue, m_MaxValue) ? 0f : Mathf.InverseLerp(m_MinValue, m_MaxValue, value);
            }
            set
            {
                this.value = Mathf.Lerp(m_MinValue, m_MaxValue, value);
            }
        }

        public SliderEvent onValueChanged
        {
            get
            {
                return m_OnValueChanged;
            }
            set
            {
                m_OnValueChanged = value;
            }
        }

        public virtual void SetValueWithoutNotify(float input)
        {
            Set(input, false);
        }

        protected virtual void Set(float input, bool sendCallback)
        {
            float clamped = Mathf.Clamp(input, Mathf.Min(m_MinValue, m_MaxValue), Mathf.Max(m_MinValue, m_MaxValue));
            if (m_WholeNumbers)
            {
                clamped = Mathf.Round(clamped);
            }
            if (m_Value == clamped)
            {
                return;
            }
            m_Value = clamped;
            if (sendCallback)
            {
                m_OnValueChanged.Invoke(clamped);
            }
        }

        public override void OnMove(AxisEventData eventData)
        {
            bool horizontal = m_Direction == Direction.LeftToRight || m_Direction == Direction.RightToLeft;
            bool alongSlider = horizontal ? eventData.moveDir == MoveDirection.Left || eventData.moveDir == MoveDirection.Right : eventData.moveDir == MoveDirection.Up || eventData.moveDir == MoveDirection.Down;
            if (!IsActive() || !IsInteractable() || !alongSlider)
            {
                base.OnMove(eventData);
                return;
            }
            bool increase = eventData.moveDir == MoveDirection.Right || eventData.moveDir == MoveDirection.Up;
            if (m_Direction == Direction.RightToLeft || m_Direction == Direction.TopToBottom)
            {
                increase = !increase;
            }
            float step = m_WholeNumbers ? 1f : (m_MaxValue - m_MinValue) * 0.1f;
            Set(value + (increase ? step : -step), true);
        }
    }
}
