using System;
using UniRx;

namespace Gardador.SBW
{
    /// <summary>
    /// ミッションの発生、開始、終了イベントを管理するインターフェース
    /// </summary>
    public interface IMissionEvent
    {
        /// <summary>
        /// ミッション開始のイベント
        /// </summary>
        IObservable<MissionData> OnStarted { get; }

        /// <summary>
        /// ミッション終了のイベント
        /// </summary>
        IObservable<MissionData> OnFinished { get; }
    }

    /// <summary>
    /// ミッションの発生、開始、終了イベントを管理するインターフェース
    /// </summary>
    public interface IMissionEventTrigger : IMissionEvent
    {
        /// <summary>
        /// ミッション開始の通知
        /// </summary>
        void NotifyStarted(MissionData missionData);

        /// <summary>
        /// ミッション終了の通知
        /// </summary>
        void NotifyFinished(MissionData missionData);
    }
}
