/*
 * Write side of the scroll view: removing buttons, scrolling to an index with optional animation,
 * selecting an index, attaching a MultiplayerEventSystem, and hooking page or modal lifecycle
 * events.
 */
using UnityEngine;
using UnityEngine.InputSystem.UI;
using UnityScreenNavigator.Runtime.Core.Modal;
using UnityScreenNavigator.Runtime.Core.Page;

namespace Gardador.SBW
{

    public interface IScrollViewSetter : IScrollView
    {
        void DestroyButtons();
        void Scroll(int index, bool isPlayAnimation = false);
        void SelectButton(int index);
        void SetSelectIndex(int index);
        void SetMultiplayerEventSystem(MultiplayerEventSystem multiplayerEventSystem);
        void AddLifecycleEvent(UnityScreenNavigator.Runtime.Core.Page.Page page);
        void AddLifecycleEvent(UnityScreenNavigator.Runtime.Core.Modal.Modal modal);
        /// <summary>
        /// Pairs with the AddLifecycleEvent overload of the same type, for the Page and Modal cases
        /// alike.
        /// </summary>
        void RemoveLifecycleEvent(UnityScreenNavigator.Runtime.Core.Page.Page page);
        void RemoveLifecycleEvent(UnityScreenNavigator.Runtime.Core.Modal.Modal modal);
    }

}
