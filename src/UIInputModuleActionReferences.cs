/*
 * A snapshot of the ten action references on an InputSystemUIInputModule. UpdateReference copies
 * them from a module into the properties, and ApplyReference writes them back. Calling Update
 * before changing a module and Apply afterwards therefore restores its bindings. Only the
 * references are held, not the actions they point to, and every property is null until the first
 * UpdateReference.
 */
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.UI;

namespace Gardador.SBW
{
    public class UIInputModuleActionReferences
    {
        public InputActionReference Point { get; private set; }
        public InputActionReference ScrollWheel { get; private set; }
        public InputActionReference LeftClick { get; private set; }
        public InputActionReference MiddleClick { get; private set; }
        public InputActionReference RightClick { get; private set; }
        public InputActionReference Move { get; private set; }
        public InputActionReference Submit { get; private set; }
        public InputActionReference Cancel { get; private set; }
        public InputActionReference TrackedDeviceOrientation { get; private set; }
        public InputActionReference TrackedDecivePosition  { get; private set; }

        /// <summary>
        /// Overwrites the whole snapshot; calling it twice without an Apply in between loses the
        /// first capture.
        /// </summary>
        public void UpdateReference(InputSystemUIInputModule module)
        {
            Point = module.point;
            ScrollWheel = module.scrollWheel;
            LeftClick = module.leftClick;
            MiddleClick = module.middleClick;
            RightClick = module.rightClick;
            Move = module.move;
            Submit = module.submit;
            Cancel = module.cancel;
            TrackedDeviceOrientation = module.trackedDeviceOrientation;
            TrackedDecivePosition = module.trackedDevicePosition;
        }

        /// <summary>
        /// Writes all ten fields, including null ones, so any reference that is unset in the
        /// snapshot is cleared on the module.
        /// </summary>
        public void ApplyReference(InputSystemUIInputModule module)
        {
            module.point = Point;
            module.scrollWheel = ScrollWheel;
            module.leftClick = LeftClick;
            module.middleClick = MiddleClick;
            module.rightClick = RightClick;
            module.move = Move;
            module.submit = Submit;
            module.cancel = Cancel;
            module.trackedDeviceOrientation = TrackedDeviceOrientation;
            module.trackedDevicePosition = TrackedDecivePosition;
        }
    }
}
