// Stand-in for UnityScreenNavigator's modals: the Modal with its lifecycle events by priority, and the ModalContainer that loads, pushes and pops them, covered modals kept active (no transition animation).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityScreenNavigator.Runtime.Core.Shared;
using UnityScreenNavigator.Runtime.Foundation.Coroutine;

namespace UnityScreenNavigator.Runtime.Core.Modal
{
    public interface IModalLifecycleEvent : IScreenLifecycleEvent
    {
    }

    public sealed class AnonymousModalLifecycleEvent : AnonymousScreenLifecycleEvent, IModalLifecycleEvent
    {
        public AnonymousModalLifecycleEvent(Func<IEnumerator> initialize = null, Func<IEnumerator> onWillPushEnter = null, Action onDidPushEnter = null, Func<IEnumerator> onWillPushExit = null, Action onDidPushExit = null, Func<IEnumerator> onWillPopEnter = null, Action onDidPopEnter = null, Func<IEnumerator> onWillPopExit = null, Action onDidPopExit = null, Func<IEnumerator> onCleanup = null) : base(initialize, onWillPushEnter, onDidPushEnter, onWillPushExit, onDidPushExit, onWillPopEnter, onDidPopEnter, onWillPopExit, onDidPopExit, onCleanup)
        {
        }
    }

    public class Modal : NavigatedScreen<IModalLifecycleEvent>, IModalLifecycleEvent
    {
    }

    public sealed class ModalContainer : ScreenContainer<ModalContainer, Modal, IModalLifecycleEvent>
    {
        public ModalContainer() : base(false)
        {
        }

        public IReadOnlyList<Modal> Modals
        {
            get
            {
                return Navigation.Screens;
            }
        }

        /// <summary>
        /// playAnimation is ignored and no backdrop is created here, whereas the library's
        /// ModalContainer plays the modal's transition animation unless playAnimation is false and
        /// places a backdrop behind each modal.
        /// </summary>
        public AsyncProcessHandle Push(string resourceKey, bool playAnimation = true, Action<Modal> onLoad = null, bool loadAsync = true)
        {
            var handle = new AsyncProcessHandle();
            return Navigation.Start(Navigation.Push(resourceKey, true, onLoad, loadAsync, handle), handle);
        }
    }
}
