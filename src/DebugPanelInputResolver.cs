/*
 * Switches the UI input module to a debug action asset while the SRDebug panel is visible, and
 * restores the earlier setup when the panel hides. Awake subscribes to the panel's visibility
 * event. On show, it saves the module's asset and references into prevActionAsset and
 * prevActionReferences, binds the debug actions and centres the virtual mouse. On hide, it writes
 * the saved values back, so a hide relies on an earlier show having filled that state.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.LowLevel;
using UnityEngine.InputSystem.UI;

namespace Gardador.SBW
{
    public class DebugPanelInputResolver : MonoBehaviour
    {
        [SerializeField] private InputActionAsset debugActionAsset;
        [SerializeField] private GameObject cursorCanvas;
        [SerializeField] private VirtualMouseInput virtualMouseInput;
        [SerializeField] private InputSystemUIInputModule debugEventSystemObj;

        private InputActionAsset prevActionAsset;
        private UIInputModuleActionReferences prevActionReferences = new UIInputModuleActionReferences();

        private void Awake()
        {
            SRDebug.Instance.PanelVisibilityChanged += isVisible =>
            {
                virtualMouseInput.enabled = isVisible;
                cursorCanvas.SetActive(isVisible);
                
                // Resolved again on each change, so a hide acts on whatever module is current at
                // that moment.
                var module = ResolveInputModule();
                
                if (isVisible)
                {
                    prevActionAsset = module.actionsAsset;
                    prevActionReferences.UpdateReference(module);
                    
                    // Not awaited: the point and click bindings are set a frame after this handler
                    // returns.
                    SetUpDebugActionsAsync(module, debugActionAsset).Forget();
                    
                    ResetCursorPosition();
                }
                else
                {
                    module.UnassignActions();
                    module.actionsAsset = prevActionAsset;
                    
                    prevActionReferences.ApplyReference(module);
                    
                    prevActionAsset = null;
                    
                    // Turned off even if the scene's own event system was used; ResolveInputModule
                    // is what turns it back on.
                    debugEventSystemObj.gameObject.SetActive(false);
                }
            };   
        }

        /// <summary>
        /// With no current EventSystem, activates and returns the serialized fallback module;
        /// otherwise returns the InputSystemUIInputModule on the current event system's GameObject.
        /// </summary>
        private InputSystemUIInputModule ResolveInputModule()
        {
            if (EventSystem.current == null)
            {
                debugEventSystemObj.gameObject.SetActive(true);
                return debugEventSystemObj;
            }
            else
            {
                return EventSystem.current.gameObject.GetComponent<InputSystemUIInputModule>();
            }
        }

        private async UniTask SetUpDebugActionsAsync(InputSystemUIInputModule module, InputActionAsset debugActionAsset)
        {
            module.UnassignActions();
            module.actionsAsset = debugActionAsset;

            await UniTask.Yield();

            const string actionMapName = "Debug";
            const string pointActionName = "Point";
            const string clickActionName = "Click";
            
            // The map and action names are matched as strings, so the debug asset must contain a
            // "Debug" map with "Point" and "Click" actions.
            var debugActionMap = debugActionAsset.FindActionMap(actionMapName);
            var pointAction = debugActionMap.FindAction(pointActionName);
            module.point = InputActionReference.Create(pointAction); 
            
            var leftClickAction = debugActionMap.FindAction(clickActionName);
            module.leftClick = InputActionReference.Create(leftClickAction); ;
        }

        private void ResetCursorPosition()
        {
            // Centre of the screen; for example, 1920 by 1080 gives (960, 540).
            var position = new Vector2(Screen.width / 2f, Screen.height / 2f);
            InputState.Change(virtualMouseInput.virtualMouse.position, position);
        }
    }
}
