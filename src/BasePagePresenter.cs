/*
 * Does the same as the modal base but for pages: every page lifecycle hook is an empty virtual and
 * coroutine hooks end immediately. It also adds a helper that moves a PlayableDirector on this
 * object or a child to just before its end and evaluates that frame.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.UI;
using UnityScreenNavigator.Runtime.Core.Page;

namespace Gardador.SBW
{
    public class BasePagePresenter : MonoBehaviour, IPageLifecycleEvent
    {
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

        /// <summary>
        /// Playableのアニメーションが終わった際にUIToolKitが表示されない
        /// 恐らくUnity側のバグっぽい
        /// 回避としてアニメーションの最後のフレームを明示的に再生させて回避する
        /// </summary>
        protected void SetPlayableNearlyEndTime()
        {
            // With no director found there is nothing to adjust, so the helper returns.
            var director = GetComponentInChildren<PlayableDirector>();

            if (director == null)
            {
                return;
            }

            // Subtracting 0.001 lands inside the last frame rather than on the end: a 2.0 s
            // timeline is set to 1.999, and a zero-length one gives -0.001, which Max raises to 0;
            // Evaluate then applies that time at once.
            director.time = Mathf.Max((float)director.duration - 0.001f, 0);
            director.Evaluate();
        }
    }
}
