/*
 * Stream of tutorial action types, one for each action that occurs.
 */
using System;
using UniRx;

namespace Gardador.SBW
{
    public interface IIngameTutorialActionEvent
    {
        /// <summary>
        /// 発生したアクションタイプ
        /// </summary>
        IObservable<TutorialActionType> OnTriggered { get; }
    }
}
