/*
 * Defines an input binding composite that passes the button's float value through only while the
 * modifier button is released. It registers itself with the Input System before the first scene
 * loads, so bindings can refer to it by name.
 */
using System.ComponentModel;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Layouts;
using UnityEngine.InputSystem.Utilities;

namespace Gardador.SBW
{
    [DisplayName("Disallow One Modifier")]
    public class DisallowOneModifierComposite : InputBindingComposite<float>
    {

        /// <summary>
        /// Both ints are part indices that the Input System fills in when it resolves the binding.
        /// </summary>
        [InputControl(layout = "Button")] 
        public int modifier = 0;

        [InputControl(layout = "Button")] 
        public int button = 0;

        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
        private static void Initialize()
        {
            InputSystem.RegisterBindingComposite(typeof(DisallowOneModifierComposite), "DisallowOneModifierComposite");
        }
        
        /// <summary>
        /// While the modifier is held the result is 0 whatever the button reads; otherwise it is
        /// the button's own value, e.g. 1 when the button is pressed alone.
        /// </summary>
        public override float ReadValue(ref InputBindingCompositeContext context)
        {
            var modifierIsPressed = context.ReadValueAsButton(modifier);
            
            if (modifierIsPressed) return 0;

            return context.ReadValue<float>(button);
        }

        /// <summary>
        /// Magnitude equals the read value, so the action counts as actuated only while the
        /// modifier is up.
        /// </summary>
        public override float EvaluateMagnitude(ref InputBindingCompositeContext context)
        {
            return ReadValue(ref context);
        }
    }
}
