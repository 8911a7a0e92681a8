/*
 * Groups four screen-level controllers behind one service: fade, iris shot, loading display and
 * auto-save notice.
 */
using UnityEngine;
using UnityScreenNavigator.Runtime.Core.Page;
using UnityScreenNavigator.Runtime.Core.Shared;

namespace Gardador.SBW
{

    public interface IScreenService
    {
        IFadeController Fade { get; }
        IIrisShotController IrisShot { get; }
        ILoadingController Loading { get; }
        IAutoSaveNoticeController AutoSaveNotice { get; }
    }

}
