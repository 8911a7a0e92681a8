/*
 * A MonoBehaviour with no logic of its own: serialized parts are exposed read-only, while the
 * input action, player input, names, binding type and binding indices are plain settable
 * properties that other code fills and reads.
 */
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;

namespace Gardador.SBW
{
    /// <summary>
    /// One row of the key rebind screen: its parts, and the action and bindings that the
    /// presenter shows on it.
    /// </summary>
    public class KeyRebindButton : MonoBehaviour
    {
        /// <summary>
        /// Which look the row is in: a plain button, a vector row, or a vector row while rebinding.
        /// </summary>
        public enum State
        {
            ButtonNormal,
            VectorNormal,
            VectorRebinding,
        }

        [SerializeField] private UIButton uiButton;
        [SerializeField] private LocalizeString localizeString;
        [SerializeField] private LocalizeString titleLabel;
        [SerializeField] private float heightWithTitle;
        [SerializeField] private KeyGuide keyGuide;
        [SerializeField] private GameObject bindingGroup;
        [SerializeField] private GameObject bindingLeftArrow;
        [SerializeField] private GameObject bindingRightArrow;
        [SerializeField] private TMP_Text bindingIcon;

        /// <summary>
        /// A public field, not a property, so any holder of the row can read or set it directly; it
        /// starts at ButtonNormal, value 0.
        /// </summary>
        public State state;

        public UIButton UIButton => uiButton;
        public LocalizeString LocalizeString => localizeString;
        public LocalizeString TitleLabel => titleLabel;
        public float HeightWIthTitle => heightWithTitle;
        public KeyGuide KeyGuide => keyGuide;
        public GameObject BindingGroup => bindingGroup;
        public GameObject BindingLeftArrow => bindingLeftArrow;
        public GameObject BindingRightArrow => bindingRightArrow;
        public TMP_Text BindingIcon => bindingIcon;

        public InputAction Action { get; set; }
        public PlayerInput PlayerInput { get; set; }
        public string ActionName { get; set; }
        public string MapName { get; set; }
        public KeyRebindData.BindingType BindingType { get; set; }
        /// <summary>
        /// Gamepad, keyboard and stick binding indices are held separately, and all start at 0
        /// until set.
        /// </summary>
        public int GamepadBindingIndex { get; set; }
        public int KeyboardBindingIndex { get; set; }
        public int StickBindingIndex { get; set; }
        public int StickOverrideIndex { get; set; }
        // The stick choice shown while rebinding; null when not rebinding.
        public int? TemporaryStickOverrideIndex { get; set; }
    }
}
