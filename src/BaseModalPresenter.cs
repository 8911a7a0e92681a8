/*
 * Gives every modal lifecycle hook an empty virtual body, so a presenter subclass overrides only
 * the hooks it needs; coroutine hooks return iterators that finish at once, and void hooks do
 * nothing.
 */
using System.Collections;
using UnityEngine;
using UnityScreenNavigator.Runtime.Core.Modal;

namespace Gardador.SBW
{
    public class BaseModalPresenter : MonoBehaviour, IModalLifecycleEvent
    {
        /// <summary>
        /// yield break makes the first MoveNext return false, so a caller running this as a
        /// coroutine gets no step to wait on.
        /// </summary>
        public virtual IEnumerator Cleanup()
        {
            yield break;
        }

        public virtual void DidPopEnter()
        {
        }

        public virtual void DidPopExit()
        {
        }

        public virtual void DidPushEnter()
        {
        }

        public virtual void DidPushExit()
        {
        }

        public virtual IEnumerator Initialize()
        {
            yield break;
        }

        public virtual IEnumerator WillPopEnter()
        {
            yield break;
        }

        public virtual IEnumerator WillPopExit()
        {
            yield break;
        }

        public virtual IEnumerator WillPushEnter()
        {
            yield break;
        }

        public virtual IEnumerator WillPushExit()
        {
            yield break;
        }
    }
}
