/*
 * Read side of the mission guide message queue: an event when a message request is first appended,
 * an event when showing finishes, the number of messages still waiting, and the game state, which
 * can be read here instead of through the event interface.
 */
using System;
using UniRx;

namespace Gardador.SBW
{
    public interface IInGameMissionGuidMessageRequest
    {
        /// <summary>
        /// メッセージ表示のリクエストが来た時に通知するイベント
        /// </summary>
        IObservable<Unit> OnMessageFirstAppend { get; }

        /// <summary>
        /// メッセージ表示が終了した時に通知するイベント
        /// </summary>
        IObservable<Unit> OnMessageFinished { get; }

        /// <summary>
        /// 表示待ちのメッセージデータの残数
        /// </summary>
        int MessageQueueCount { get; }

        /// <summary>
        /// いまのゲームの状態（IInGameMissionGuidMessageEventの代わりにここから参照できるようにしておく）
        /// </summary>
        IGameState GameState { get; }
    }
}
