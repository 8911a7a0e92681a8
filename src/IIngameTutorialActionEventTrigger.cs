/*
 * Adds Notify, the producer side of the OnTriggered tutorial action stream.
 */
using UniRx;

namespace Gardador.SBW
{
    public interface IIngameTutorialActionEventTrigger : IIngameTutorialActionEvent
    {
        /// <summary>
        /// 発生したアクションタイプを通知する
        /// </summary>
        void Notify(TutorialActionType action);
    }
}
