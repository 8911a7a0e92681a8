/*
 * Holds delegates, set from outside, that enable, disable and query dynamic resolution, and calls
 * them on request. Until a delegate is set, Enable and Disable do nothing and IsEnabled reports
 * false, so callers can use the service before registration.
 */
using System;

namespace Gardador.SBW
{
    public class DynamicResolutionService : IDynamicResolutionService
    {
        private Action enableAction;
        private Action disableAction;
        private Func<bool> isEnabledFunc;

        public void Enable()
        {
            enableAction?.Invoke();
        }

        public void Disable()
        {
            disableAction?.Invoke();
        }

        public bool IsEnabled()
        {
            if (isEnabledFunc == null)
            {
                return false;
            }

            return isEnabledFunc.Invoke();
        }

        /// <summary>
        /// Each setter replaces the previous delegate instead of adding to it.
        /// </summary>
        public void SetEnableAction(Action action)
        {
            enableAction = action;
        }

        public void SetDisableAction(Action action)
        {
            disableAction = action;
        }

        public void SetIsEnabledFunc(Func<bool> func)
        {
            isEnabledFunc = func;
        }

        private static class Logger
        {
            /// <summary>
            /// Calls are dropped, argument evaluation included, in builds where neither
            /// DEVELOPMENT_BUILD nor UNITY_EDITOR is defined.
            /// </summary>
            [System.Diagnostics.Conditional("DEVELOPMENT_BUILD"), System.Diagnostics.Conditional("UNITY_EDITOR")]
            public static void Log(string message, UnityEngine.Object context = null)
            {
                UnityEngine.Debug.Log($"<color=purple>■</color> [DynamicResolution] {message}", context);
            }
        }
    }
}
