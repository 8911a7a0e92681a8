// Stand-in for UnityScreenNavigator's pages: the Page with its lifecycle events by priority, and the PageContainer that loads, pushes and pops them, covered pages deactivated (no transition animation).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityScreenNavigator.Runtime.Core.Shared;
using UnityScreenNavigator.Runtime.Foundation.Coroutine;

namespace UnityScreenNavigator.Runtime.Core.Page
{
    public interface IPageLifecycleEvent : IScreenLifecycleEvent
    {
    }

    public sealed class AnonymousPageLifecycleEvent : AnonymousScreenLifecycleEvent, IPageLifecycleEvent
    {
        public AnonymousPageLifecycleEvent(Func<IEnumerator> initialize = null, Func<IEnumerator> onWillPushEnter = null, Action onDidPushEnter = null, Func<IEnumerator> onWillPushExit = null, Action onDidPushExit = null, Func<IEnumerator> onWillPopEnter = null, Action onDidPopEnter = null, Func<IEnumerator> onWillPopExit = null, Action onDidPopExit = null, Func<IEnumerator> onCleanup = null) : base(initialize, onWillPushEnter, onDidPushEnter, onWillPushExit, onDidPushExit, onWillPopEnter, onDidPopEnter, onWillPopExit, onDidPopExit, onCleanup)
        {
        }
    }

    public class Page : NavigatedScreen<IPageLifecycleEvent>, IPageLifecycleEvent
    {
    }

    public sealed class PageContainer : ScreenContainer<PageContainer, Page, IPageLifecycleEvent>
    {
        public PageContainer() : base(true)
        {
        }

        public IReadOnlyList<Page> Pages
        {
            get
            {
                return Navigation.Screens;
            }
        }

        /// <summary>
        /// playAnimation is ignored and the page enters without an animation, whereas the library's
        /// PageContainer plays the enter and exit transitions unless playAnimation is false.
        /// </summary>
        public AsyncProcessHandle Push(string resourceKey, bool playAnimation = true, bool stack = true, Action<Page> onLoad = null, bool loadAsync = true)
        {
            var handle = new AsyncProcessHandle();
            return Navigation.Start(Navigation.Push(resourceKey, stack, onLoad, loadAsync, handle), handle);
        }
    }
}
