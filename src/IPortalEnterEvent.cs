/*
 * Splits portal entries into a warp stream and a goal stream, each carrying the portal entered,
 * with a trigger side that raises them.
 */
using System;

namespace Gardador.SBW
{
    /// <summary>
    /// プレイヤーがポータルに入ったことを通知するイベント
    /// </summary>
    public interface IPortalEnterEvent
    {
        IObservable<WarpPortal> OnEnterWarpPortal { get; }
        IObservable<GoalPortal> OnEnterGoalPortal { get; }
    }

    public interface IPortalEnterEventTrigger : IPortalEnterEvent
    {
        void NotifyEnterWarpPortal(WarpPortal portal);
        void NotifyEnterGoalPortal(GoalPortal portal);
    }
}
