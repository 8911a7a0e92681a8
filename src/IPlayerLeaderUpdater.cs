/*
 * Assigns the leader player and publishes leader changes as a stream of players.
 */
using System;

namespace Gardador.SBW
{
    /// <summary>
    /// リーダーを後から設定したい時用
    /// </summary>
    public interface IPlayerLeaderUpdater
    {
        void SetLeaderPlayer(IPlayer leaderPlayer);
        IObservable<IPlayer> OnLeaderChanged { get; }
    }
}
