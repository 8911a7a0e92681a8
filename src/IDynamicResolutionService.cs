/*
 * Declares enable, disable and query calls for dynamic resolution, alongside setters that inject
 * an Action for enabling, an Action for disabling and a Func<bool> for the query.
 */
using System;
using UniRx;
using UnityEngine;

namespace Gardador.SBW
{
    public interface IDynamicResolutionService
    {
        void Enable();
        void Disable();
        bool IsEnabled();
        void SetEnableAction(Action action);
        void SetDisableAction(Action action);
        void SetIsEnabledFunc(Func<bool> func);
    }
}
