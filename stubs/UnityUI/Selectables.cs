// Working replacement for uGUI's selectables: selection, explicit and spatial navigation, Button's onClick on click or submit, Slider values; transitions draw nothing.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;

namespace UnityEngine.UI
{
    [Serializable]
    public struct Navigation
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
        public Selectable selectOnUp { get; set; }
        public Selectable selectOnDown { get; set; }
        public Selectable selectOnLeft { get; set; }
        public Selectable selectOnRight { get; set; }

        public static Navigation defaultNavigation => new Navigation { mode = Mode.Automatic };
    }

    public class Selectable : UIBehaviour, IMoveHandler, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
    {
        static readonly List<Selectable> selectables = new List<Selectable>();

        [SerializeField] Navigation m_Navigation = Navigation.defaultNavigation;
        [SerializeField] bool m_Interactable = true;

        static Selectable()
        {
            EngineLoop.Resetting += selectables.Clear;
        }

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

        /// <summary>
        /// This reads only the flag; uGUI also returns false when an enclosing CanvasGroup blocks
        /// interaction.
        /// </summary>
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
            // Distances here run between transform positions; uGUI starts at the point on this
            // rect's edge facing the direction and ends at each candidate's rect centre.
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

        /// <summary>
        /// Pointer up, enter and exit do nothing here; uGUI tracks pointer state in them and plays
        /// the colour or sprite transition.
        /// </summary>
        public virtual void OnPointerUp(PointerEventData eventData)
        {
        }

        public virtual void OnPointerEnter(PointerEventData eventData)
        {
        }

        public virtual void OnPointerExit(PointerEventData eventData)
        {
        }

        /// <summary>
        /// Select and deselect are empty too; uGUI updates its selection state and transition in
        /// them.
        /// </summary>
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
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        [SerializeField] float m_MinValue;
        [SerializeField] float m_MaxValue = 1f;
        [SerializeField] bool m_WholeNumbers;
        [SerializeField] float m_Value;
        [SerializeField] SliderEvent m_OnValueChanged = new SliderEvent();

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

        protected virtual void Set(float input, bool sendCallback)
        {
            // The bounds are ordered first, so with min 1 and max 0 an input of 0.5 stays 0.5;
            // uGUI's Mathf.Clamp(input, minValue, maxValue) would give 1.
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

        // A left-to-right slider steps its value on left and right; other moves navigate.
        public override void OnMove(AxisEventData eventData)
        {
            bool alongSlider = eventData.moveDir == MoveDirection.Left || eventData.moveDir == MoveDirection.Right;
            // Left and right always step the value here; uGUI's slider steps only when it finds no
            // selectable on that side, which it reports as none under Automatic navigation, and it
            // also handles vertical and reversed sliders.
            if (!IsActive() || !IsInteractable() || !alongSlider)
            {
                base.OnMove(eventData);
                return;
            }
            float step = m_WholeNumbers ? 1f : (m_MaxValue - m_MinValue) * 0.1f;
            Set(value + (eventData.moveDir == MoveDirection.Right ? step : -step), true);
        }
    }
}
